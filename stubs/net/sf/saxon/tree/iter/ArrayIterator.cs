// Stand-in for the base engine's ArrayIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class ArrayIterator : java.lang.Object, UnfailingIterator
	{
		public ArrayIterator()
		{
		}

		private net.sf.saxon.om.Item[] items;

		private int index;

		private int end;

		public ArrayIterator(net.sf.saxon.om.Item[] items0) : this(items0, 0, items0.Length)
		{
		}

		public ArrayIterator(net.sf.saxon.om.Item[] items0, int arg1, int arg2)
		{
			this.items = items0;
			this.index = arg1;
			this.end = arg2;
		}

		public virtual void close()
		{
		}

		public virtual int getProperties()
		{
			throw new net.sf.saxon.trans.XPathException("ArrayIterator.getProperties is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item next()
		{
			return index < end ? items[index++] : null;
		}
	}
}
