// Stand-in for the base engine's MappingIterator: maps each item of a base iterator to a sequence
// and delivers the concatenation of these sequences.
namespace net.sf.saxon.expr
{
	public class MappingIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator
	{
		private readonly net.sf.saxon.om.SequenceIterator @base;

		private readonly net.sf.saxon.expr.MappingFunction action;

		private net.sf.saxon.om.SequenceIterator results;

		public MappingIterator()
		{
		}

		public MappingIterator(object @base, object action)
		{
			this.@base = (net.sf.saxon.om.SequenceIterator)@base;
			this.action = (net.sf.saxon.expr.MappingFunction)action;
		}

		public virtual net.sf.saxon.om.Item next()
		{
			while (true)
			{
				if (results != null)
				{
					net.sf.saxon.om.Item nextItem = results.next();
					if (nextItem != null)
					{
						return nextItem;
					}
					results = null;
				}
				net.sf.saxon.om.Item nextSource = @base.next();
				if (nextSource == null)
				{
					return null;
				}
				results = action.map(nextSource);
			}
		}

		public virtual void close()
		{
			@base.close();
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
