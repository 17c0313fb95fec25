// Stand-in for the base engine's ItemOrderComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class ItemOrderComparer : java.lang.Object
	{
		public virtual int compare(net.sf.saxon.om.Item item0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("ItemOrderComparer.compare is not available in the engine stand-in");
		}
	}
}
