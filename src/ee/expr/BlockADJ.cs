/*
 * Lets a block of instructions unify with another block position by position, and builds a new
 * block from unified or variable-interpolated operands.
 */
namespace com.weldelia.ee.expr
{
	
	public class BlockADJ:ExpressionADJ
	{
		
		public BlockADJ(net.sf.saxon.expr.Expression e):base(e)
		{
		}
		
		public override net.sf.saxon.expr.Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			// This uses a type test rather than sameClass; a differing operand count or any failed
			// operand gives null.
			if (!(source is BlockADJ))
			{
				return null;
			}
			net.sf.saxon.expr.Expression[] u = unifyOperands(source, rc);
			if (u == null)
			{
				return null;
			}
			return new net.sf.saxon.expr.instruct.Block(u);
		}
		
		public override net.sf.saxon.expr.Expression interpolateVariables(com.weldelia.ee.optim.RewriteContext rc)
		{
			net.sf.saxon.expr.Expression[] operands = interpolateVariablesOperands(rc);
			return new net.sf.saxon.expr.instruct.Block(operands);
		}
	}
}
