// Stand-in for the base engine's PullEvent: the members that the files call or override.
namespace net.sf.saxon.evpull
{
	public interface PullEvent
	{
	}
}
