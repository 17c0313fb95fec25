// Stand-in for the base engine's AbstractCalendarSystem: the members that the files call or override.
namespace net.sf.saxon.expr.number
{
	public class AbstractCalendarSystem : java.lang.Object
	{
	}
}
