// Stand-in for the base engine's Put: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Put : java.lang.Object
	{
	}
}
