// Stand-in for the base engine's AxisAtomizingIterator: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AxisAtomizingIterator : java.lang.Object
	{
	}
}
