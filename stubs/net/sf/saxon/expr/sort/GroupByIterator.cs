// Stand-in for the base engine's GroupByIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GroupByIterator : java.lang.Object
	{
	}
}
