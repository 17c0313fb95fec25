// Stand-in for the base engine's Ceiling: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Ceiling : java.lang.Object
	{
	}
}
