// Stand-in for the base engine's SameNameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class SameNameTest : java.lang.Object
	{
		public SameNameTest()
		{
		}

		public SameNameTest(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			this.origin = nodeInfo0;
		}

		private net.sf.saxon.om.NodeInfo origin;

		public virtual bool matches(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SameNameTest.matches is not available in the engine stand-in");
		}
	}
}
