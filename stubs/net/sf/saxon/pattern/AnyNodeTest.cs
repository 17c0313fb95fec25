// Stand-in for the base engine's AnyNodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AnyNodeTest : java.lang.Object
	{
		public static net.sf.saxon.pattern.NodeTest getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("AnyNodeTest.getInstance is not available in the engine stand-in");
		}
	}
}
