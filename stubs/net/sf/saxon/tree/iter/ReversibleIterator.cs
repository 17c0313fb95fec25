// Stand-in for the base engine's ReversibleIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class ReversibleIterator : java.lang.Object
	{
	}
}
