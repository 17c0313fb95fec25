// Stand-in for the base engine's DocumentNodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class DocumentNodeTest : java.lang.Object
	{
		public virtual net.sf.saxon.pattern.NodeTest getElementTest()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentNodeTest.getElementTest is not available in the engine stand-in");
		}
	}
}
