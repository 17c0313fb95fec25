// Stand-in for the base engine's AtomicComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class AtomicComparer : java.lang.Object
	{
		public virtual int compareAtomicValues(net.sf.saxon.value.AtomicValue atomicValue0, net.sf.saxon.value.AtomicValue atomicValue1)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicComparer.compareAtomicValues is not available in the engine stand-in");
		}

		public virtual bool comparesEqual(net.sf.saxon.value.AtomicValue atomicValue0, net.sf.saxon.value.AtomicValue atomicValue1)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicComparer.comparesEqual is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.StringCollator getCollator()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicComparer.getCollator is not available in the engine stand-in");
		}

		public virtual object getComparisonKey(net.sf.saxon.value.AtomicValue atomicValue0)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicComparer.getComparisonKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer provideContext(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicComparer.provideContext is not available in the engine stand-in");
		}

		public virtual object save()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicComparer.save is not available in the engine stand-in");
		}
	}
}
