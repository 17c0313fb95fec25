// Stand-in for the base engine's SortedGroupIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SortedGroupIterator : java.lang.Object
	{
	}
}
