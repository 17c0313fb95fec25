// Stand-in for the base engine's LazySequence: a sequence read from an iterator when first used.
namespace net.sf.saxon.om
{
	public class LazySequence : java.lang.Object, net.sf.saxon.om.Sequence
	{
		private net.sf.saxon.om.SequenceIterator iterator;

		private net.sf.saxon.om.GroundedValue value;

		public LazySequence()
		{
		}

		public LazySequence(net.sf.saxon.om.SequenceIterator iterator)
		{
			this.iterator = iterator;
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			if (value == null)
			{
				value = iterator == null ? (net.sf.saxon.om.GroundedValue)net.sf.saxon.value.EmptySequence.getInstance() : new net.sf.saxon.value.SequenceExtent(iterator);
				iterator = null;
			}
			return value;
		}

		public virtual net.sf.saxon.om.Item head()
		{
			return materialize().head();
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			return materialize().iterate();
		}

		public virtual int getLength()
		{
			return materialize().getLength();
		}
	}
}
