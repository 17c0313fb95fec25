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
		}

		public static net.sf.saxon.om.NodeName makeName(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NameOfNode.makeName is not available in the engine stand-in");
		}
	}
}
