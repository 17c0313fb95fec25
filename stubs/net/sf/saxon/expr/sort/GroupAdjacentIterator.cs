// Stand-in for the base engine's GroupAdjacentIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GroupAdjacentIterator : java.lang.Object
	{
	}
}
