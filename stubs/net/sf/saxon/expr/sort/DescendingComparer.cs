// Stand-in for the base engine's DescendingComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class DescendingComparer : net.sf.saxon.expr.sort.AtomicComparer
	{
		public DescendingComparer()
		{
		}

		public DescendingComparer(net.sf.saxon.expr.sort.AtomicComparer atomicComparer0)
		{
		}
	}
}
