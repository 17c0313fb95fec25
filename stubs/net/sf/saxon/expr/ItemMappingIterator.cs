// Stand-in for the base engine's ItemMappingIterator: applies a mapping function to each item of
// a base iterator, dropping the items it maps to null.
namespace net.sf.saxon.expr
{
	public class ItemMappingIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator
	{
		private readonly net.sf.saxon.om.SequenceIterator @base;

		private readonly net.sf.saxon.expr.ItemMappingFunction action;

		private readonly bool oneToOne;

		public ItemMappingIterator()
		{
		}

		public ItemMappingIterator(net.sf.saxon.om.SequenceIterator @base, net.sf.saxon.expr.ItemMappingFunction action)
		{
			this.@base = @base;
			this.action = action;
		}

		public ItemMappingIterator(net.sf.saxon.om.SequenceIterator @base, net.sf.saxon.expr.ItemMappingFunction action, bool oneToOne)
		{
			this.@base = @base;
			this.action = action;
			this.oneToOne = oneToOne;
		}

		public virtual global::net.sf.saxon.om.Item next()
		{
			while (true)
			{
				net.sf.saxon.om.Item nextSource = @base.next();
				if (nextSource == null)
				{
					return null;
				}
				net.sf.saxon.om.Item current = action.mapItem(nextSource);
				if (current != null)
				{
					return current;
				}
			}
		}

		public virtual void close()
		{
			@base.close();
		}

		public virtual net.sf.saxon.om.SequenceIterator getBaseIterator()
		{
			return @base;
		}

		public virtual net.sf.saxon.expr.ItemMappingFunction getMappingFunction()
		{
			return action;
		}

		public virtual bool isOneToOne()
		{
			return oneToOne;
		}

		public virtual int getProperties()
		{
			return 0;
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return new net.sf.saxon.value.SequenceExtent(this);
		}
	}
}
