// Stand-in for the base engine's Abs: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Abs : java.lang.Object
	{
	}
}
