// Stand-in for the base engine's AdjacentTextNodeMergingIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class AdjacentTextNodeMergingIterator : java.lang.Object
	{
	}
}
