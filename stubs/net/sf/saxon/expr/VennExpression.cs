// Stand-in for the base engine's VennExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class VennExpression : net.sf.saxon.expr.Expression
	{
		private int @operator;

		public VennExpression()
		{
		}

		public VennExpression(object arg0, int arg1, object arg2)
		{
			this.@operator = arg1;
		}

		public virtual void gatherComponents(int arg0, global::java.util.Set set1)
		{
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("VennExpression.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			throw new net.sf.saxon.trans.XPathException("VennExpression.getOperands is not available in the engine stand-in");
		}

		public virtual int getOperator()
		{
			return @operator;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("VennExpression.getRhsExpression is not available in the engine stand-in");
		}
	}
}
