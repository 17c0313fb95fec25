// Stand-in for the base engine's NodeTestPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class NodeTestPattern : net.sf.saxon.pattern.Pattern
	{
		private net.sf.saxon.pattern.NodeTest nodeTest;

		public NodeTestPattern()
		{
		}

		public NodeTestPattern(net.sf.saxon.pattern.NodeTest nodeTest0)
		{
			this.nodeTest = nodeTest0;
		}

		public static void ezy()
		{
		}

		public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
		{
			return nodeTest;
		}
	}
}
