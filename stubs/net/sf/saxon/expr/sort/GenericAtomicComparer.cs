// Stand-in for the base engine's GenericAtomicComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GenericAtomicComparer : net.sf.saxon.expr.sort.AtomicComparer
	{
		public GenericAtomicComparer()
		{
		}

		public GenericAtomicComparer(net.sf.saxon.lib.StringCollator stringCollator0, object arg1)
		{
		}

		public static net.sf.saxon.expr.sort.GenericAtomicComparer makeAtomicComparer(object arg0, object arg1, net.sf.saxon.lib.StringCollator stringCollator2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("GenericAtomicComparer.makeAtomicComparer is not available in the engine stand-in");
		}
	}
}
