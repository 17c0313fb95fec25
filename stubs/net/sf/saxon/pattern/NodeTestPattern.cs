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

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
		{
			return nodeTest;
		}

		public override bool matches(net.sf.saxon.om.Item item0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			return item0 is net.sf.saxon.om.NodeInfo && nodeTest.matchesNode((net.sf.saxon.om.NodeInfo)item0);
		}

		// A node test does not look above the node, so the anchor does not matter.
		public override bool matchesBeneathAnchor(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.om.NodeInfo nodeInfo1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			return nodeTest.matchesNode(nodeInfo0);
		}

		public override net.sf.saxon.type.UType getUType()
		{
			return nodeTest.getUType();
		}
	}
}
