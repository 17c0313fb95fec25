// Stand-in for the base engine's SortKeyEvaluator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SortKeyEvaluator : java.lang.Object
	{
	}
}
