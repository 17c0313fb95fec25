// Stand-in for the base engine's SimpleStepExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SimpleStepExpression : net.sf.saxon.expr.Expression
	{
		public SimpleStepExpression()
		{
		}

		private net.sf.saxon.expr.Expression lhs;

		private net.sf.saxon.expr.Expression rhs;

		public SimpleStepExpression(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1)
		{
			this.lhs = expression0;
			this.rhs = expression1;
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhs;
		}

		public virtual net.sf.saxon.expr.AxisExpression getRhsExpression()
		{
			return rhs as net.sf.saxon.expr.AxisExpression;
		}
	}
}
