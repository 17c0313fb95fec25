// Stand-in for the base engine's CompileTimeFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class CompileTimeFunction : java.lang.Object
	{
		public CompileTimeFunction()
		{
		}

		public CompileTimeFunction(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public object argument;

		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("CompileTimeFunction.call is not available in the engine stand-in");
		}

		public static void InitStaticState()
		{
		}

		public virtual net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("CompileTimeFunction.simplify is not available in the engine stand-in");
		}
	}
}
