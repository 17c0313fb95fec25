// Stand-in for the base engine's CodepointCollatingComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class CodepointCollatingComparer : java.lang.Object
	{
		public static net.sf.saxon.expr.sort.AtomicComparer getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("CodepointCollatingComparer.getInstance is not available in the engine stand-in");
		}
	}
}
