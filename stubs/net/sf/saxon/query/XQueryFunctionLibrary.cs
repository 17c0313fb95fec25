// Stand-in for the base engine's XQueryFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class XQueryFunctionLibrary : java.lang.Object
	{
		public virtual global::java.util.Iterator getFunctionDefinitions()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunctionLibrary.getFunctionDefinitions is not available in the engine stand-in");
		}

		public class UnresolvedCallable : java.lang.Object
		{
			public virtual net.sf.saxon.expr.instruct.UserFunction getFunction()
			{
				throw new net.sf.saxon.trans.XPathException("UnresolvedCallable.getFunction is not available in the engine stand-in");
			}
		}

		public virtual void declareFunction(net.sf.saxon.query.XQueryFunction xQueryFunction0)
		{
		}
	}
}
