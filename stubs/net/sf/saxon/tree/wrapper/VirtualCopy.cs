// Stand-in for the base engine's VirtualCopy: the members that the files call or override.
namespace net.sf.saxon.tree.wrapper
{
	/// <summary>
	/// Every member throws here, unlike Saxon's working VirtualCopy.
	/// </summary>
	public class VirtualCopy : java.lang.Object
	{
		public virtual net.sf.saxon.om.NodeInfo getOriginalNode()
		{
			throw new net.sf.saxon.trans.XPathException("VirtualCopy.getOriginalNode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("VirtualCopy.getTreeInfo is not available in the engine stand-in");
		}

		public static object makeVirtualCopy(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("VirtualCopy.makeVirtualCopy is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.NodeInfo makeVirtualCopy(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("VirtualCopy.makeVirtualCopy is not available in the engine stand-in");
		}
	}
}
