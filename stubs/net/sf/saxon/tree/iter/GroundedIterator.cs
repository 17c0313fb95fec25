// Stand-in for the base engine's GroundedIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class GroundedIterator : java.lang.Object
	{
	}
}
