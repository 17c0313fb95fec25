// Stand-in for the base engine's CopyInformee: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public interface CopyInformee
	{
		object notifyElementNode(net.sf.saxon.om.NodeInfo element);
	}
}
