// Stand-in for the base engine's XdmNode: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class XdmNode : XdmItem
	{
		public XdmNode()
		{
		}

		private readonly net.sf.saxon.om.NodeInfo node;

		public XdmNode(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			node = nodeInfo0;
		}

		public virtual net.sf.saxon.om.NodeInfo getUnderlyingNode()
		{
			return node;
		}

		public virtual XdmStream select(net.sf.saxon.s9api.streams.Step step)
		{
			return new XdmStream(step.apply(this));
		}
	}
}
