// Stand-in for the base engine's SubscriptExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SubscriptExpression : net.sf.saxon.expr.Expression
	{
		public SubscriptExpression()
		{
		}

		public SubscriptExpression(net.sf.saxon.expr.Expression expression0, object arg1)
		{
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SubscriptExpression.getBaseExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSubscript()
		{
			throw new net.sf.saxon.trans.XPathException("SubscriptExpression.getSubscript is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.SubscriptExpression getSubscriptExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SubscriptExpression.getSubscriptExpression is not available in the engine stand-in");
		}
	}
}
