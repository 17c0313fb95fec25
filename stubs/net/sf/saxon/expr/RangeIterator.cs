// Stand-in for the base engine's RangeIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class RangeIterator : java.lang.Object
	{
	}
}
