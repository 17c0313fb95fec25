// Stand-in for the base engine's ComparableAtomicValueComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class ComparableAtomicValueComparer : java.lang.Object
	{
	}
}
