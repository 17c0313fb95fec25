// Stand-in for the base engine's NameOfNode: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NameOfNode : net.sf.saxon.om.NodeName
	{
		public NameOfNode()
		{
		}

		public NameOfNode(object arg0)
		{
			this.node = arg0;
		}

		private object node;

		public static net.sf.saxon.om.NodeName makeName(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return new net.sf.saxon.om.FingerprintedQName(nodeInfo0.getPrefix(), nodeInfo0.getURI(), nodeInfo0.getLocalPart());
		}
	}
}
