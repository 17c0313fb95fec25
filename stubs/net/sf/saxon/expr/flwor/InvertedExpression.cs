// Stand-in for the base engine's InvertedExpression: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class InvertedExpression : java.lang.Object
	{
	}
}
