// Stand-in for the base engine's ValueComparison: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ValueComparison : net.sf.saxon.expr.Expression
	{
		public static bool compare(net.sf.saxon.value.AtomicValue atomicValue0, int arg1, net.sf.saxon.value.AtomicValue atomicValue2, net.sf.saxon.expr.sort.AtomicComparer atomicComparer3, bool arg4)
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.compare is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getAtomicComparer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getLhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getOperands is not available in the engine stand-in");
		}

		public virtual int getOperator()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getOperator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getRhsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.BooleanValue getResultWhenEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getResultWhenEmpty is not available in the engine stand-in");
		}

		public virtual int getSingletonOperator()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.getSingletonOperator is not available in the engine stand-in");
		}

		public virtual bool needsRuntimeComparabilityCheck()
		{
			throw new net.sf.saxon.trans.XPathException("ValueComparison.needsRuntimeComparabilityCheck is not available in the engine stand-in");
		}
	}
}
