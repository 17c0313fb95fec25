// Stand-in for the base engine's OrExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class OrExpression : net.sf.saxon.expr.Expression
	{
		public OrExpression()
		{
		}

		public OrExpression(net.sf.saxon.expr.Expression expression0, object arg1)
		{
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("OrExpression.getArguments is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("OrExpression.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("OrExpression.getRhsExpression is not available in the engine stand-in");
		}
	}
}
