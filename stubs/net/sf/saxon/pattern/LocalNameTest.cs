// Stand-in for the base engine's LocalNameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class LocalNameTest : net.sf.saxon.pattern.NodeTest
	{
		private string localName;

		private net.sf.saxon.om.NamePool namePool;

		private int nodeKind;

		public LocalNameTest()
		{
		}

		public LocalNameTest(object arg0, object arg1, string arg2)
		{
			this.localName = arg2;
			this.namePool = (net.sf.saxon.om.NamePool)arg0;
			this.nodeKind = System.Convert.ToInt32(arg1);
		}

		public virtual string getLocalName()
		{
			return localName;
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return namePool;
		}

		public virtual int getNodeKind()
		{
			return nodeKind;
		}
	}
}
