// Stand-in for the base engine's EventMappingIterator: the members that the files call or override.
namespace net.sf.saxon.evpull
{
	public class EventMappingIterator : net.sf.saxon.evpull.EventIterator
	{
		public EventMappingIterator()
		{
		}

		public EventMappingIterator(net.sf.saxon.tree.iter.LookaheadIterator lookaheadIterator0, net.sf.saxon.evpull.EventMappingAction eventMappingAction1)
		{
		}
	}
}
