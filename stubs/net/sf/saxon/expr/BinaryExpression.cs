// Stand-in for the base engine's BinaryExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	/// <summary>
	/// getOperator always throws in this stub, while Saxon returns the operator token.
	/// </summary>
	public class BinaryExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhsExpression;
		}

		public virtual int getOperator()
		{
			throw new net.sf.saxon.trans.XPathException("BinaryExpression.getOperator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhsExpression;
		}

		private net.sf.saxon.expr.Expression lhsExpression;

		public virtual void setLhsExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.lhsExpression = expression0;
		}

		private net.sf.saxon.expr.Expression rhsExpression;

		public virtual void setRhsExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.rhsExpression = expression0;
		}
	}
}
