// Stand-in for the base engine's RoundHalfToEven: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class RoundHalfToEven : java.lang.Object
	{
	}
}
