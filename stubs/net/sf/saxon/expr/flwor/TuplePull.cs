// Stand-in for the base engine's TuplePull: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class TuplePull : java.lang.Object
	{
		public virtual bool nextTuple(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("TuplePull.nextTuple is not available in the engine stand-in");
		}
	}
}
