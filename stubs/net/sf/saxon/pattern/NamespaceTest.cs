// Stand-in for the base engine's NamespaceTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class NamespaceTest : net.sf.saxon.pattern.NodeTest
	{
		public virtual string getNamespaceURI()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceTest.getNamespaceURI is not available in the engine stand-in");
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceTest.getNodeKind is not available in the engine stand-in");
		}
	}
}
