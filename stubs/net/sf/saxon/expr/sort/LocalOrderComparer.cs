// Stand-in for the base engine's LocalOrderComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class LocalOrderComparer : java.lang.Object
	{
	}
}
