// Stand-in for the base engine's EmptyAxisIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class EmptyAxisIterator : java.lang.Object
	{
		public static net.sf.saxon.tree.iter.AxisIterator emptyAxisIterator()
		{
			throw new net.sf.saxon.trans.XPathException("EmptyAxisIterator.emptyAxisIterator is not available in the engine stand-in");
		}
	}
}
