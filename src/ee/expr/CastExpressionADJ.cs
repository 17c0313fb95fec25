/*
 * Wrapper adjunct whose important() hands back its operand's important adjunct, so matching
 * ignores the cast.
 */
namespace com.weldelia.ee.expr
{
	using Expression = net.sf.saxon.expr.Expression;
	
	public class CastExpressionADJ:UnaryExpressionADJ
	{
		
		public CastExpressionADJ(Expression e):base(e)
		{
		}
		
		public override ExpressionADJ important()
		{
			return baseADJ.important();
		}
	}
}
