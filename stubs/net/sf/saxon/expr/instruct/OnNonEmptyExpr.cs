// Stand-in for the base engine's OnNonEmptyExpr: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class OnNonEmptyExpr : net.sf.saxon.expr.Expression
	{
	}
}
