// Stand-in for the base engine's Rounding: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Rounding : java.lang.Object
	{
	}
}
