// Stand-in for the base engine's ValueComparison: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ValueComparison : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression lhs;

		private int op;

		private net.sf.saxon.expr.Expression rhs;

		public ValueComparison(net.sf.saxon.expr.Expression p0, int op, net.sf.saxon.expr.Expression p1)
		{
			this.lhs = p0;
			this.op = op;
			this.rhs = p1;
		}

		public static bool compare(net.sf.saxon.value.AtomicValue atomicValue0, int arg1, net.sf.saxon.value.AtomicValue atomicValue2, net.sf.saxon.expr.sort.AtomicComparer atomicComparer3, bool arg4)
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.compare is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer()
		{
			// The engine's type checker makes the comparer; a tree built by hand has none.
			return null;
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
			return op;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return rhs;
		}

		public virtual net.sf.saxon.value.BooleanValue getResultWhenEmpty()
		{
			// Null until the engine's optimizer fixes a result for an empty operand.
			return null;
		}

		public override string getExpressionName()
		{
			return "ValueComparison";
		}

		public virtual int getSingletonOperator()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getSingletonOperator is not available in the engine stand-in");
		}

		public virtual bool needsRuntimeComparabilityCheck()
		{
			// False until the engine's type checker finds operand types that need the check.
			return false;
		}
	}
}
