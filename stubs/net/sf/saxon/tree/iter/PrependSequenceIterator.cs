// Stand-in for the base engine's PrependSequenceIterator: delivers one item, then the items of another iterator.
namespace net.sf.saxon.tree.iter
{
	public class PrependSequenceIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator
	{
		private net.sf.saxon.om.Item start;

		private readonly net.sf.saxon.om.SequenceIterator @base;

		public PrependSequenceIterator(net.sf.saxon.om.Item start, net.sf.saxon.om.SequenceIterator @base)
		{
			this.start = start;
			this.@base = @base;
		}

		public virtual net.sf.saxon.om.Item next()
		{
			if (start != null)
			{
				net.sf.saxon.om.Item first = start;
				start = null;
				return first;
			}
			return @base.next();
		}

		public virtual int getProperties()
		{
			return 0;
		}

		public virtual void close()
		{
			@base.close();
		}
	}
}
