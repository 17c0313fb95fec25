// Stand-in for the base engine's OrExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class OrExpression : net.sf.saxon.expr.Expression
	{
		public OrExpression()
		{
		}

		private net.sf.saxon.expr.Expression lhs;

		private net.sf.saxon.expr.Expression rhs;

		public OrExpression(net.sf.saxon.expr.Expression expression0, object arg1)
		{
			this.lhs = expression0;
			this.rhs = arg1 as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			return new net.sf.saxon.expr.Expression[] { lhs, rhs };
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhs;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs;
		}
	}
}
