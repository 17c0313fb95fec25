// Stand-in for the base engine's TailExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class TailExpression : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		private int start;

		public TailExpression()
		{
		}

		public TailExpression(net.sf.saxon.expr.Expression expression0, int arg1)
		{
			this.baseExpression = expression0;
			this.start = arg1;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual int getStart()
		{
			return start;
		}
	}
}
