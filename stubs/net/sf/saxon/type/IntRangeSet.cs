// Stand-in for the base engine's IntRangeSet: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class IntRangeSet : net.sf.saxon.z.IntSet
	{
	}
}
