// Stand-in for the base engine's RebindingMap: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class RebindingMap : java.lang.Object
	{
	}
}
