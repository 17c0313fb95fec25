// Stand-in for the base engine's TuplePush: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class TuplePush : java.lang.Object
	{
	}
}
