// Stand-in for the base engine's IdentityComparison: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class IdentityComparison : net.sf.saxon.expr.Expression
	{
		public IdentityComparison()
		{
		}

		public IdentityComparison(net.sf.saxon.expr.ContextItemExpression contextItemExpression0, object arg1, net.sf.saxon.expr.Expression expression2)
		{
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IdentityComparison.getLhsExpression is not available in the engine stand-in");
		}

		public virtual int getOperator()
		{
			throw new net.sf.saxon.trans.XPathException("IdentityComparison.getOperator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("IdentityComparison.getRhsExpression is not available in the engine stand-in");
		}

		public virtual bool isGenerateIdEmulation()
		{
			throw new net.sf.saxon.trans.XPathException("IdentityComparison.isGenerateIdEmulation is not available in the engine stand-in");
		}
	}
}
