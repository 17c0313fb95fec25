// Stand-in for the base engine's EventIterator: the members that the files call or override.
namespace net.sf.saxon.evpull
{
	public class EventIterator : java.lang.Object
	{
	}
}
