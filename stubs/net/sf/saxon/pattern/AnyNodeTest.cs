// Stand-in for the base engine's AnyNodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AnyNodeTest : net.sf.saxon.pattern.NodeTest
	{
		private static readonly AnyNodeTest THE_INSTANCE = new AnyNodeTest();

		public static net.sf.saxon.pattern.NodeTest getInstance()
		{
			return THE_INSTANCE;
		}

		public override bool matches(net.sf.saxon.om.NodeInfo node)
		{
			return true;
		}

		public override bool matches(int nodeKind, net.sf.saxon.om.NodeName name, net.sf.saxon.type.SchemaType annotation)
		{
			return true;
		}
	}
}
