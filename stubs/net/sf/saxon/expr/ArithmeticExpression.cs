// Stand-in for the base engine's ArithmeticExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ArithmeticExpression : net.sf.saxon.expr.Expression
	{
		public ArithmeticExpression()
		{
		}

		private net.sf.saxon.expr.Expression lhs;

		private object op;

		private net.sf.saxon.expr.Expression rhs;

		public ArithmeticExpression(net.sf.saxon.expr.Expression expression0, object arg1, net.sf.saxon.expr.Expression expression2)
		{
			this.lhs = expression0;
			this.op = arg1;
			this.rhs = expression2;
		}

		public static net.sf.saxon.value.AtomicValue compute(net.sf.saxon.value.AtomicValue atomicValue0, int arg1, object arg2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("ArithmeticExpression.compute is not available in the engine stand-in");
		}

		// The engine's type checker picks a calculator for the operand types; the stand-in has
		// only the general one, whose compute is the engine's own evaluating.
		public virtual net.sf.saxon.expr.Calculator getCalculator()
		{
			return new net.sf.saxon.expr.Calculator();
		}

		public override string getExpressionName()
		{
			return "arithmetic";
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
			return (int)op;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs;
		}
	}
}
