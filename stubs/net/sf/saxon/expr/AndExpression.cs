// Stand-in for the base engine's AndExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AndExpression : net.sf.saxon.expr.Expression
	{
		public AndExpression()
		{
		}

		public AndExpression(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1)
		{
		}

		public static net.sf.saxon.expr.Expression distribute(global::java.util.Set set0)
		{
			throw new net.sf.saxon.trans.XPathException("AndExpression.distribute is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AndExpression.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			throw new net.sf.saxon.trans.XPathException("AndExpression.getOperands is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AndExpression.getRhsExpression is not available in the engine stand-in");
		}
	}
}
