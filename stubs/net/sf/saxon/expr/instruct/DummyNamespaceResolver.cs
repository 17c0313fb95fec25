// Stand-in for the base engine's DummyNamespaceResolver: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class DummyNamespaceResolver : java.lang.Object, net.sf.saxon.om.NamespaceResolver
	{
		/// <summary>
		/// This throws in this stub. Saxon returns the shared instance.
		/// </summary>
		public static net.sf.saxon.expr.instruct.DummyNamespaceResolver getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("DummyNamespaceResolver.getInstance is not available in the engine stand-in");
		}

		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("DummyNamespaceResolver.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iteratePrefixes()
		{
			throw new net.sf.saxon.trans.XPathException("DummyNamespaceResolver.iteratePrefixes is not available in the engine stand-in");
		}
	}
}
