// Stand-in for the base engine's KeyFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class KeyFn : net.sf.saxon.expr.Expression
	{
		public static net.sf.saxon.expr.FunctionCall internalKeyCall(net.sf.saxon.trans.KeyDefinitionSet keyDefinitionSet0, object arg1, net.sf.saxon.expr.Expression expression2, object arg3)
		{
			throw new net.sf.saxon.trans.XPathException("KeyFn.internalKeyCall is not available in the engine stand-in");
		}

		public class SubtreeFilter : java.lang.Object
		{
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("KeyFn.getArguments is not available in the engine stand-in");
		}

		public virtual bool getInternal()
		{
			throw new net.sf.saxon.trans.XPathException("KeyFn.getInternal is not available in the engine stand-in");
		}

		public virtual object getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("KeyFn.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.KeyDefinitionSet getStaticKeySet()
		{
			throw new net.sf.saxon.trans.XPathException("KeyFn.getStaticKeySet is not available in the engine stand-in");
		}
	}
}
