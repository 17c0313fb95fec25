// Stand-in for the base engine's EmptyAxisIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class EmptyAxisIterator : java.lang.Object
	{
		public static net.sf.saxon.tree.iter.AxisIterator emptyAxisIterator()
		{
			return net.sf.saxon.tree.iter.SingleNodeIterator.makeIterator(null);
		}
	}
}
