// Stand-in for the base engine's OnEmptyExpr: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class OnEmptyExpr : net.sf.saxon.expr.Expression
	{
	}
}
