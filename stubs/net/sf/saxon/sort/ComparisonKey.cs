// Stand-in for the base engine's ComparisonKey: the members that the files call or override.
namespace net.sf.saxon.sort
{
	public class ComparisonKey : java.lang.Object
	{
	}
}
