// Stand-in for the base engine's DescendingComparer: the reverse order of the comparer it wraps.
namespace net.sf.saxon.expr.sort
{
	public class DescendingComparer : net.sf.saxon.expr.sort.AtomicComparer
	{
		private readonly net.sf.saxon.expr.sort.AtomicComparer baseComparer;

		public DescendingComparer()
		{
		}

		public DescendingComparer(net.sf.saxon.expr.sort.AtomicComparer atomicComparer0)
		{
			baseComparer = atomicComparer0;
		}

		public override int compareAtomicValues(net.sf.saxon.value.AtomicValue atomicValue0, net.sf.saxon.value.AtomicValue atomicValue1)
		{
			return baseComparer.compareAtomicValues(atomicValue1, atomicValue0);
		}

		public override net.sf.saxon.lib.StringCollator getCollator()
		{
			return baseComparer.getCollator();
		}
	}
}
