// Stand-in for the base engine's DistinctValues: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class DistinctValues : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.lib.StringCollator getStringCollator()
		{
			throw new net.sf.saxon.trans.XPathException("DistinctValues.getStringCollator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("DistinctValues.getArguments is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer()
		{
			throw new net.sf.saxon.trans.XPathException("DistinctValues.getAtomicComparer is not available in the engine stand-in");
		}

		public virtual object getCollator(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("DistinctValues.getCollator is not available in the engine stand-in");
		}
	}
}
