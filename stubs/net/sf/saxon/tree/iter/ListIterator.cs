// Stand-in for the base engine's ListIterator: iterates over the items of a java.util.List.
namespace net.sf.saxon.tree.iter
{
	public class ListIterator : java.lang.Object, net.sf.saxon.tree.iter.UnfailingIterator, net.sf.saxon.expr.LastPositionFinder
	{
		protected internal global::java.util.List list;

		protected internal int index;

		public ListIterator()
		{
			list = new global::java.util.ArrayList();
		}

		public ListIterator(global::java.util.List list0)
		{
			list = list0;
		}

		public virtual net.sf.saxon.om.Item next()
		{
			return index < list.size() ? (net.sf.saxon.om.Item)list.get(index++) : null;
		}

		public virtual int getLength()
		{
			return list.size();
		}

		public virtual bool hasNext()
		{
			return index < list.size();
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator getAnother()
		{
			return new ListIterator(list);
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.SequenceIterator.getAnother()
		{
			return getAnother();
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return new net.sf.saxon.value.SequenceExtent(list);
		}

		/// <summary>
		/// Saxon also reports grounded and last-position support; this stub reports lookahead only.
		/// </summary>
		public virtual int getProperties()
		{
			return net.sf.saxon.om.SequenceIterator.LOOKAHEAD;
		}

		public virtual void close()
		{
		}
	}
}
