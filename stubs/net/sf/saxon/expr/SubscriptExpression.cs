// Stand-in for the base engine's SubscriptExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SubscriptExpression : net.sf.saxon.expr.Expression
	{
		public SubscriptExpression()
		{
		}

		private net.sf.saxon.expr.Expression baseExpression;

		private net.sf.saxon.expr.Expression subscript;

		public SubscriptExpression(net.sf.saxon.expr.Expression expression0, object arg1)
		{
			this.baseExpression = expression0;
			this.subscript = arg1 as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual net.sf.saxon.expr.Expression getSubscript()
		{
			return subscript;
		}

		public virtual net.sf.saxon.expr.SubscriptExpression getSubscriptExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SubscriptExpression.getSubscriptExpression is not available in the engine stand-in");
		}
	}
}
