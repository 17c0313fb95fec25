/*
 * Wrapper adjunct whose important() returns its operand's important adjunct, so matching looks
 * past this node.
 */
namespace com.weldelia.ee.expr
{
	using Expression = net.sf.saxon.expr.Expression;
	
	public class CardinalityCheckerADJ:UnaryExpressionADJ
	{
		
		public CardinalityCheckerADJ(Expression e):base(e)
		{
		}
		
		public override ExpressionADJ important()
		{
			return baseADJ.important();
		}
	}
}
