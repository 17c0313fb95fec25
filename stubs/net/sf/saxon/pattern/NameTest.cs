// Stand-in for the base engine's NameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class NameTest : net.sf.saxon.pattern.NodeTest
	{
		public NameTest()
		{
		}

		public NameTest(int arg0, object arg1, net.sf.saxon.om.NamePool namePool2)
		{
		}

		public NameTest(int arg0, string arg1, string arg2, object arg3)
		{
		}

		public virtual int getFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getFingerprint is not available in the engine stand-in");
		}

		public virtual string getLocalPart()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getLocalPart is not available in the engine stand-in");
		}

		public virtual string getMatchingNodeName()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getMatchingNodeName is not available in the engine stand-in");
		}

		public virtual string getNamespaceURI()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getNamespaceURI is not available in the engine stand-in");
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getNodeKind is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeName getNodeName()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getNodeName is not available in the engine stand-in");
		}
	}
}
