// Stand-in for the base engine's ContextSwitchingExpression: an expression that evaluates its action once per item of its select expression.
namespace net.sf.saxon.expr
{
	public interface ContextSwitchingExpression
	{
		net.sf.saxon.expr.Expression getActionExpression();

		net.sf.saxon.expr.Expression getSelectExpression();

		net.sf.saxon.expr.Expression getControlledExpression()
		{
			return getActionExpression();
		}

		net.sf.saxon.expr.Expression getControllingExpression()
		{
			return getSelectExpression();
		}
	}
}
