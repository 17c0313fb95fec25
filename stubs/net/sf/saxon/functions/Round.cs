// Stand-in for the base engine's Round: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Round : java.lang.Object
	{
	}
}
