// Stand-in for the base engine's IteratorIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class IteratorIterator : java.lang.Object, net.sf.saxon.tree.iter.UnfailingIterator
	{
		public IteratorIterator()
		{
		}

		private global::java.util.Iterator iterator;

		public IteratorIterator(global::java.util.Iterator iterator0)
		{
			this.iterator = iterator0;
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator getAnother()
		{
			throw new net.sf.saxon.trans.XPathException("IteratorIterator.getAnother is not available in the engine stand-in");
		}

		public virtual void close()
		{
		}

		public virtual int getProperties()
		{
			throw new net.sf.saxon.trans.XPathException("IteratorIterator.getProperties is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("IteratorIterator.materialize is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item next()
		{
			return iterator.hasNext() ? (net.sf.saxon.om.Item)iterator.next() : null;
		}
	}
}
