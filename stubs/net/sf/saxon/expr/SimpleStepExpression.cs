// Stand-in for the base engine's SimpleStepExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SimpleStepExpression : net.sf.saxon.expr.Expression
	{
		public SimpleStepExpression()
		{
		}

		public SimpleStepExpression(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1)
		{
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SimpleStepExpression.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.AxisExpression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SimpleStepExpression.getRhsExpression is not available in the engine stand-in");
		}
	}
}
