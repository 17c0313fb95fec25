// Stand-in for the base engine's XPathDynamicContext: the members that the files call or override.
namespace net.sf.saxon.sxpath
{
	public class XPathDynamicContext : java.lang.Object
	{
		public virtual global::javax.xml.transform.ErrorListener getErrorListener()
		{
			// Stored unchecked; Saxon's throws when the value breaks the required type.
			throw new net.sf.saxon.trans.XPathException("XPathDynamicContext.getErrorListener is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContext getXPathContextObject()
		{
			throw new net.sf.saxon.trans.XPathException("XPathDynamicContext.getXPathContextObject is not available in the engine stand-in");
		}

		private net.sf.saxon.lib.CollectionFinder collectionFinder;

		public virtual void setCollectionFinder(net.sf.saxon.lib.CollectionFinder finder0)
		{
			this.collectionFinder = finder0;
		}

		private net.sf.saxon.lib.StandardURIResolver uRIResolver;

		public virtual void setURIResolver(net.sf.saxon.lib.StandardURIResolver resolver0)
		{
			this.uRIResolver = resolver0;
		}

		private readonly global::java.util.HashMap variables = new global::java.util.HashMap();

		public virtual void setVariable(net.sf.saxon.sxpath.XPathVariable xPathVariable0, object arg1)
		{
			variables.put(xPathVariable0, arg1);
		}
	}
}
