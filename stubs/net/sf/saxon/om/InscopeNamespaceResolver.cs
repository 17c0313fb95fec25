// Stand-in for the base engine's InscopeNamespaceResolver: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class InscopeNamespaceResolver : java.lang.Object, net.sf.saxon.om.NamespaceResolver
	{
		public InscopeNamespaceResolver()
		{
		}

		public InscopeNamespaceResolver(object arg0)
		{
		}

		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("InscopeNamespaceResolver.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iteratePrefixes()
		{
			throw new net.sf.saxon.trans.XPathException("InscopeNamespaceResolver.iteratePrefixes is not available in the engine stand-in");
		}
	}
}
