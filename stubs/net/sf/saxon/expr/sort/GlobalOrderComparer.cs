// Stand-in for the base engine's GlobalOrderComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GlobalOrderComparer : java.lang.Object
	{
		public static net.sf.saxon.expr.sort.ItemOrderComparer getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalOrderComparer.getInstance is not available in the engine stand-in");
		}
	}
}
