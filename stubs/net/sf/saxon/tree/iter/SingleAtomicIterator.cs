// Stand-in for the base engine's SingleAtomicIterator: iterates over zero or one atomic value.
namespace net.sf.saxon.tree.iter
{
	public class SingleAtomicIterator : net.sf.saxon.tree.iter.SingletonIterator, net.sf.saxon.tree.iter.AtomicIterator
	{
		public SingleAtomicIterator() : base(null)
		{
		}

		public SingleAtomicIterator(net.sf.saxon.value.AtomicValue value) : base(value)
		{
		}

		public new virtual net.sf.saxon.value.AtomicValue next()
		{
			return (net.sf.saxon.value.AtomicValue)base.next();
		}
	}
}
