/*
 * Unifies a context-item reference with any same-class source, returning the wrapped expression
 * itself rather than a copy.
 */
namespace com.weldelia.ee.expr
{
	using Expression = net.sf.saxon.expr.Expression;
	
	public class ContextItemExpressionADJ:ExpressionADJ
	{
		
		public ContextItemExpressionADJ(Expression e):base(e)
		{
		}
		
		public override Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			if (sameClass(source))
			{
				return expr;
			}
			return null;
		}
	}
}
