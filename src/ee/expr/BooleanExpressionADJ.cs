/*
 * Adjunct for boolean binary expressions; all behaviour comes from BinaryExpressionADJ.
 */
namespace com.weldelia.ee.expr
{
	using Expression = net.sf.saxon.expr.Expression;
	
	public class BooleanExpressionADJ:BinaryExpressionADJ
	{
		
		public BooleanExpressionADJ(Expression e):base(e)
		{
		}
	}
}
