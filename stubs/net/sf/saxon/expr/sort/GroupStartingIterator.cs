// Stand-in for the base engine's GroupStartingIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GroupStartingIterator : java.lang.Object
	{
	}
}
