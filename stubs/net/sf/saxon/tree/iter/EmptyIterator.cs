// Stand-in for the base engine's EmptyIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class EmptyIterator : java.lang.Object
	{
		public static net.sf.saxon.om.SequenceIterator emptyIterator()
		{
			return net.sf.saxon.tree.iter.SingleNodeIterator.makeIterator(null);
		}

		public static net.sf.saxon.om.SequenceIterator getInstance()
		{
			return net.sf.saxon.tree.iter.SingleNodeIterator.makeIterator(null);
		}

		public class OfNodes : java.lang.Object
		{
			public static net.sf.saxon.tree.iter.AxisIterator THE_INSTANCE;
		}
	}
}
