// Stand-in for the base engine's AndExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AndExpression : net.sf.saxon.expr.Expression
	{
		public AndExpression()
		{
		}

		private net.sf.saxon.expr.Expression lhs;

		private net.sf.saxon.expr.Expression rhs;

		public AndExpression(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1)
		{
			this.lhs = expression0;
			this.rhs = expression1;
		}

		/// <summary>
		/// Throws in this stub. Saxon combines the set into one expression.
		/// </summary>
		public static net.sf.saxon.expr.Expression distribute(global::java.util.Set set0)
		{
			throw new net.sf.saxon.trans.XPathException("AndExpression.distribute is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhs;
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			return new net.sf.saxon.expr.Expression[] { lhs, rhs };
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs;
		}
	}
}
