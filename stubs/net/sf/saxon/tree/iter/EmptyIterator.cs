// Stand-in for the base engine's EmptyIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class EmptyIterator : java.lang.Object
	{
		public static net.sf.saxon.om.SequenceIterator emptyIterator()
		{
			throw new net.sf.saxon.trans.XPathException("EmptyIterator.emptyIterator is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.SequenceIterator getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("EmptyIterator.getInstance is not available in the engine stand-in");
		}

		public class OfNodes : java.lang.Object
		{
			public static net.sf.saxon.tree.iter.AxisIterator ggx;

			public static net.sf.saxon.tree.iter.AxisIterator THE_INSTANCE;
		}
	}
}
