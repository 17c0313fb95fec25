// Stand-in for the base engine's ExpressionAction: an action applied to each node of an expression tree.
namespace net.sf.saxon.expr
{
	public interface ExpressionAction
	{
		bool process(Expression expression, object result);
	}
}
