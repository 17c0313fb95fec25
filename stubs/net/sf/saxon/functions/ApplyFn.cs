// Stand-in for the base engine's ApplyFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class ApplyFn : java.lang.Object
	{
	}
}
