// Stand-in for the base engine's FilterFactory: makes a filter to put in front of a receiver.
namespace net.sf.saxon.@event
{
	public interface FilterFactory
	{
		Receiver makeFilter(Receiver next);
	}
}
