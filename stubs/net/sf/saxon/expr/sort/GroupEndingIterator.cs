// Stand-in for the base engine's GroupEndingIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GroupEndingIterator : java.lang.Object
	{
	}
}
