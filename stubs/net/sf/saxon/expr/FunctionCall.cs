// Stand-in for the base engine's FunctionCall: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class FunctionCall : net.sf.saxon.expr.Expression
	{
		public virtual string getDisplayName()
		{
			// Throws in this stub, because getFunctionName does; the engine returns the function's
			// display name.
			return getFunctionName().getDisplayName();
		}

		public virtual global::net.sf.saxon.om.StructuredQName getFunctionName()
		{
			throw new net.sf.saxon.trans.XPathException("FunctionCall.getFunctionName is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.om.Function getTargetFunction(global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("FunctionCall.getTargetFunction is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression preEvaluate(global::net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("FunctionCall.preEvaluate is not available in the engine stand-in");
		}

		public virtual bool adjustRequiredType(global::net.sf.saxon.type.JavaExternalObjectType requiredType)
		{
			throw new net.sf.saxon.trans.XPathException("FunctionCall.adjustRequiredType is not available in the engine stand-in");
		}

		public FunctionCall()
		{
		}

		public FunctionCall(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public net.sf.saxon.expr.Expression[] argument;

		public virtual net.sf.saxon.expr.parser.PathMap.PathMapNodeSet addExternalFunctionCallToPathMap(net.sf.saxon.expr.parser.PathMap pathMap0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("FunctionCall.addExternalFunctionCallToPathMap is not available in the engine stand-in");
		}

		protected internal virtual void checkArguments(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
		}

		public virtual net.sf.saxon.om.Sequence convertFromDotNet(object arg0, global::System.Type type1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			// A .NET result as a value; an object that is no string, boolean or number as an
			// external object value.
			return net.sf.saxon.expr.JPConverter.convertPlain(arg0) ?? new net.sf.saxon.dotnet.DotNetObjectValue(arg0);
		}

		public virtual net.sf.saxon.expr.Expression getArg(int arg0)
		{
			return arguments[arg0];
		}

		public virtual int getArity()
		{
			return arguments == null ? 0 : arguments.Length;
		}

		public virtual void resetLocalStaticProperties()
		{
		}

		public virtual void setArg(int arg0, object arg1)
		{
			arguments[arg0] = (net.sf.saxon.expr.Expression)arg1;
		}

		private net.sf.saxon.expr.Expression[] arguments;

		public virtual void setArguments(net.sf.saxon.expr.Expression[] expressions0)
		{
			this.arguments = expressions0;
		}
	}
}
