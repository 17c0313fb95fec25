// Stand-in for the base engine's ReturnClauseIterator: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class ReturnClauseIterator : java.lang.Object
	{
	}
}
