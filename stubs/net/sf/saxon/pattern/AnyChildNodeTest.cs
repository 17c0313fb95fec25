// Stand-in for the base engine's AnyChildNodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AnyChildNodeTest : net.sf.saxon.pattern.NodeTest
	{
		private static readonly AnyChildNodeTest THE_INSTANCE = new AnyChildNodeTest();

		public static AnyChildNodeTest getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
