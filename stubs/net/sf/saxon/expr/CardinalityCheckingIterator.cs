// Stand-in for the base engine's CardinalityCheckingIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CardinalityCheckingIterator : java.lang.Object
	{
	}
}
