// Stand-in for the base engine's VennExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class VennExpression : net.sf.saxon.expr.Expression
	{
		private int @operator;

		private net.sf.saxon.expr.Expression lhs;

		private net.sf.saxon.expr.Expression rhs;

		public VennExpression()
		{
		}

		public VennExpression(object arg0, int arg1, object arg2)
		{
			this.@operator = arg1;
			this.lhs = (net.sf.saxon.expr.Expression)arg0;
			this.rhs = (net.sf.saxon.expr.Expression)arg2;
		}

		public virtual void gatherComponents(int arg0, global::java.util.Set set1)
		{
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return lhs;
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			return new net.sf.saxon.expr.Expression[] { lhs, rhs };
		}

		public virtual int getOperator()
		{
			return @operator;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs;
		}
	}
}
