// Stand-in for the base engine's NumberFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class NumberFn : java.lang.Object
	{
	}
}
