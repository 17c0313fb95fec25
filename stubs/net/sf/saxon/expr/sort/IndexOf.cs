// Stand-in for the base engine's IndexOf: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class IndexOf : net.sf.saxon.functions.SystemFunction
	{
		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer(object context0)
		{
			throw new net.sf.saxon.trans.XPathException("IndexOf.getAtomicComparer is not available in the engine stand-in");
		}
	}
}
