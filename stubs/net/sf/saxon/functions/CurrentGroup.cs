// Stand-in for the base engine's CurrentGroup: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class CurrentGroup : java.lang.Object
	{
	}
}
