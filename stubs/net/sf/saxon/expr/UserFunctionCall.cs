// Stand-in for the base engine's UserFunctionCall: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class UserFunctionCall : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.om.Sequence[] evaluateArguments(net.sf.saxon.expr.XPathContext xPathContext0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionCall.evaluateArguments is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getArg(int arg0)
		{
			return ((net.sf.saxon.expr.Expression[])arguments)[arg0];
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			return (net.sf.saxon.expr.Expression[])arguments;
		}

		/// <summary>
		/// Throws in this stub even when arguments are set; Saxon returns the argument count.
		/// </summary>
		public virtual int getArity()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionCall.getArity is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.UserFunction getFunction()
		{
			return function;
		}

		public virtual net.sf.saxon.expr.oper.OperandArray getOperanda()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionCall.getOperanda is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Component getTargetComponent(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionCall.getTargetComponent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.UserFunction getTargetFunction(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionCall.getTargetFunction is not available in the engine stand-in");
		}

		private object arguments;

		public virtual void setArguments(object arg0)
		{
			this.arguments = arg0;
		}

		private net.sf.saxon.expr.instruct.UserFunction function;

		public virtual void setFunction(net.sf.saxon.expr.instruct.UserFunction userFunction0)
		{
			this.function = userFunction0;
		}

		private net.sf.saxon.om.StructuredQName functionName;

		public virtual void setFunctionName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.functionName = structuredQName0;
		}

		private net.sf.saxon.value.SequenceType staticType;

		public virtual void setStaticType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.staticType = sequenceType0;
		}
	}
}
