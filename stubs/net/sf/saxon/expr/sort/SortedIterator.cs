// Stand-in for the base engine's SortedIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SortedIterator : java.lang.Object
	{
		public SortedIterator()
		{
		}

		public SortedIterator(net.sf.saxon.expr.XPathContext xPathContext0, object arg1, object arg2, net.sf.saxon.expr.sort.AtomicComparer[] atomicComparers3, bool arg4)
		{
		}
	}
}
