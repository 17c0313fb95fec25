// Stand-in for the base engine's SystemFunctionCall: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SystemFunctionCall : net.sf.saxon.expr.Expression
	{
		public SystemFunctionCall()
		{
		}

		public SystemFunctionCall(object arg0, object arg1)
		{
			this.TargetFunction = arg0 as net.sf.saxon.functions.SystemFunction;
			this.argument = arg1;
		}

		public object argument;

		public int Arity;

		public net.sf.saxon.functions.SystemFunction TargetFunction;

		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.call is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getArg(int arg0)
		{
			return getArguments()[arg0];
		}

		/// <summary>
		/// Gives null when the stored argument is not an expression array, so getArg and getArity
		/// then fail; Saxon's call always has its operand array.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			return argument as net.sf.saxon.expr.Expression[];
		}

		public override int getCardinality()
		{
			return TargetFunction.getCardinality(getArguments());
		}

		public virtual int getArity()
		{
			return getArguments().Length;
		}

		public virtual string getDisplayName()
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.getDisplayName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getFunctionName()
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.getFunctionName is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual net.sf.saxon.functions.SystemFunction getTargetFunction()
		{
			return TargetFunction;
		}

		public virtual net.sf.saxon.ma.json.XMLToJsonFn getTargetFunction(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.getTargetFunction is not available in the engine stand-in");
		}

		public static void InitStaticState()
		{
		}

		public virtual bool isCallOn(global::java.lang.Class class0)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.isCallOn is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.FunctionCall makeSystemFunction(string arg0, net.sf.saxon.expr.Expression[] expressions1)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.makeSystemFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.oper.OperandArray getOperanda()
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunctionCall.getOperanda is not available in the engine stand-in");
		}
	}
}
