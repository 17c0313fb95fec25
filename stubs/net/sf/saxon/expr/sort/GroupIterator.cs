// Stand-in for the base engine's GroupIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public interface GroupIterator
	{
	}
}
