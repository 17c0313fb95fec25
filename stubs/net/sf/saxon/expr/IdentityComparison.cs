// Stand-in for the base engine's IdentityComparison: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class IdentityComparison : net.sf.saxon.expr.Expression
	{
		public IdentityComparison()
		{
		}

		private net.sf.saxon.expr.Expression lhs;

		private object op;

		private net.sf.saxon.expr.Expression rhs;

		public IdentityComparison(net.sf.saxon.expr.ContextItemExpression contextItemExpression0, object arg1, net.sf.saxon.expr.Expression expression2)
		{
			this.lhs = contextItemExpression0;
			this.op = arg1;
			this.rhs = expression2;
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhs;
		}

		public virtual int getOperator()
		{
			return (int)op;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs;
		}

		/// <summary>
		/// Throws in this stub; the engine returns a stored flag.
		/// </summary>
		public virtual bool isGenerateIdEmulation()
		{
			throw new net.sf.saxon.trans.XPathException("IdentityComparison.isGenerateIdEmulation is not available in the engine stand-in");
		}
	}
}
