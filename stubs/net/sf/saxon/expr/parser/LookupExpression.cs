// Stand-in for the base engine's LookupExpression: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class LookupExpression : net.sf.saxon.expr.Expression
	{
		public LookupExpression()
		{
		}

		private net.sf.saxon.expr.Operand lhs;
		private net.sf.saxon.expr.Operand rhs;
		protected internal bool isArrayLookup;
		protected internal bool isMapLookup;
		protected internal bool isSingleContainer;
		protected internal bool isSingleEntry;

		public LookupExpression(net.sf.saxon.expr.Expression start, net.sf.saxon.expr.Expression step)
		{
			lhs = new net.sf.saxon.expr.Operand(this, start, null);
			rhs = new net.sf.saxon.expr.Operand(this, step, null);
		}

		public virtual net.sf.saxon.expr.Operand getLhs()
		{
			return lhs;
		}

		public virtual net.sf.saxon.expr.Operand getRhs()
		{
			return rhs;
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhs.getChildExpression();
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs.getChildExpression();
		}

		public virtual void setLhsExpression(net.sf.saxon.expr.Expression expression)
		{
			lhs.setChildExpression(expression);
		}

		public virtual void setRhsExpression(net.sf.saxon.expr.Expression expression)
		{
			rhs.setChildExpression(expression);
		}
	}
}
