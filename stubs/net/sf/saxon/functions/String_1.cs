// Stand-in for the base engine's String_1: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class String_1 : java.lang.Object
	{
	}
}
