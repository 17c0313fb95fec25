// Stand-in for the base engine's UpperCase: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class UpperCase : java.lang.Object
	{
	}
}
