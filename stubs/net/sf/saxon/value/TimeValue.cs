// Stand-in for the base engine's TimeValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class TimeValue : java.lang.Object
	{
	}
}
