// Stand-in for the base engine's CollatingFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class CollatingFunction : java.lang.Object
	{
	}
}
