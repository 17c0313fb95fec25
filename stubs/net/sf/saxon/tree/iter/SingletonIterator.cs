// Stand-in for the base engine's SingletonIterator: iterates over zero or one item.
namespace net.sf.saxon.tree.iter
{
	public class SingletonIterator : java.lang.Object, net.sf.saxon.tree.iter.UnfailingIterator, net.sf.saxon.expr.LastPositionFinder
	{
		private readonly net.sf.saxon.om.Item item;

		private bool gone;

		public SingletonIterator(net.sf.saxon.om.Item item)
		{
			this.item = item;
			gone = item == null;
		}

		/// <summary>
		/// For null, Saxon returns an empty iterator; this stub returns one already exhausted.
		/// </summary>
		public static net.sf.saxon.tree.iter.UnfailingIterator makeIterator(net.sf.saxon.om.Item item)
		{
			return new SingletonIterator(item);
		}

		public static net.sf.saxon.tree.iter.UnfailingIterator rawIterator(net.sf.saxon.om.Item item)
		{
			return new SingletonIterator(item);
		}

		public virtual net.sf.saxon.om.Item next()
		{
			if (gone)
			{
				return null;
			}
			gone = true;
			return item;
		}

		public virtual int getLength()
		{
			return item == null ? 0 : 1;
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator getAnother()
		{
			return new SingletonIterator(item);
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.SequenceIterator.getAnother()
		{
			return getAnother();
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			global::java.util.List list = new global::java.util.ArrayList();
			if (item != null)
			{
				list.add(item);
			}
			return new net.sf.saxon.value.SequenceExtent(list);
		}

		public virtual int getProperties()
		{
			return net.sf.saxon.om.SequenceIterator.LOOKAHEAD;
		}

		public virtual void close()
		{
		}
	}
}
