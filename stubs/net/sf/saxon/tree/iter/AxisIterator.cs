// Stand-in for the base engine's AxisIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public interface AxisIterator : net.sf.saxon.tree.iter.UnfailingIterator
	{
		net.sf.saxon.om.Item nextBridge()
		{
			throw new net.sf.saxon.trans.XPathException("AxisIterator.nextBridge is not available in the engine stand-in");
		}

		net.sf.saxon.om.NodeInfo next();

		// An axis iterator is a sequence iterator whose items are nodes.
		net.sf.saxon.om.Item net.sf.saxon.om.SequenceIterator.next()
		{
			return next();
		}

		net.sf.saxon.om.Item net.sf.saxon.tree.iter.UnfailingIterator.next()
		{
			return next();
		}

		void net.sf.saxon.om.SequenceIterator.close()
		{
		}

		void global::java.lang.AutoCloseable.close()
		{
		}

		int net.sf.saxon.om.SequenceIterator.getProperties()
		{
			return 0;
		}
	}
}
