// Stand-in for the base engine's StartsWith: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class StartsWith : java.lang.Object
	{
	}
}
