// Stand-in for the base engine's HomogeneityCheckerIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class HomogeneityCheckerIterator : java.lang.Object
	{
	}
}
