// Stand-in for the base engine's PendingUpdateAction: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class PendingUpdateAction : java.lang.Object
	{
	}
}
