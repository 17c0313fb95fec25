// Stand-in for the base engine's UnfailingIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public interface UnfailingIterator : net.sf.saxon.om.SequenceIterator
	{
		new net.sf.saxon.tree.iter.UnfailingIterator getAnother()
		{
			throw new net.sf.saxon.trans.XPathException("UnfailingIterator.getAnother is not available in the engine stand-in");
		}

		public static global::java.util.Optional defaultFirstWith(net.sf.saxon.tree.iter.UnfailingIterator unfailingIterator0, global::java.util.function.Predicate predicate1)
		{
			throw new net.sf.saxon.trans.XPathException("UnfailingIterator.defaultFirstWith is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon passes every item to the consumer; this empty body passes none.
		/// </summary>
		public static void defaultForEach(net.sf.saxon.tree.iter.UnfailingIterator unfailingIterator0, global::java.util.function.Consumer consumer1)
		{
		}

		public static global::java.util.List defaultToList(net.sf.saxon.tree.iter.UnfailingIterator unfailingIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("UnfailingIterator.defaultToList is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.GroundedValue defaultToGroundedValue(net.sf.saxon.tree.iter.UnfailingIterator unfailingIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("UnfailingIterator.defaultToGroundedValue is not available in the engine stand-in");
		}

		new net.sf.saxon.om.Item next();
	}
}
