// Stand-in for the base engine's LocalNameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class LocalNameTest : net.sf.saxon.pattern.NodeTest
	{
		private string localName;

		public LocalNameTest()
		{
		}

		public LocalNameTest(object arg0, object arg1, string arg2)
		{
			this.localName = arg2;
		}

		public virtual string getLocalName()
		{
			return localName;
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("LocalNameTest.getNamePool is not available in the engine stand-in");
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("LocalNameTest.getNodeKind is not available in the engine stand-in");
		}
	}
}
