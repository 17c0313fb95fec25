// Stand-in for the base engine's ArithmeticExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ArithmeticExpression : net.sf.saxon.expr.Expression
	{
		public ArithmeticExpression()
		{
		}

		public ArithmeticExpression(net.sf.saxon.expr.Expression expression0, object arg1, net.sf.saxon.expr.Expression expression2)
		{
		}

		public static net.sf.saxon.value.AtomicValue compute(net.sf.saxon.value.AtomicValue atomicValue0, int arg1, object arg2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.compute is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Calculator getCalculator()
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.getCalculator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.getOperands is not available in the engine stand-in");
		}

		public virtual int getOperator()
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.getOperator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.getRhsExpression is not available in the engine stand-in");
		}
	}
}
