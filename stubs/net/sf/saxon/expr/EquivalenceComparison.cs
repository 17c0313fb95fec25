// Stand-in for the base engine's EquivalenceComparison: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class EquivalenceComparison : net.sf.saxon.expr.Expression
	{
		public EquivalenceComparison()
		{
		}

		/// <summary>
		/// The operator argument is dropped here; Saxon keeps it.
		/// </summary>
		public EquivalenceComparison(net.sf.saxon.expr.VariableReference variableReference0, int arg1, net.sf.saxon.expr.Expression expression2)
		{
			this.LhsExpression = variableReference0;
			this.RhsExpression = expression2;
		}

		public object Comparer;

		public bool KnownToBeComparable;

		public net.sf.saxon.expr.Expression LhsExpression;

		public net.sf.saxon.expr.Expression RhsExpression;

		public virtual net.sf.saxon.expr.Expression getLhsExpression()
		{
			return LhsExpression;
		}

		public virtual net.sf.saxon.expr.Expression getRhsExpression()
		{
			return RhsExpression;
		}

		public virtual bool isKnownToBeComparable()
		{
			return KnownToBeComparable;
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getComparer()
		{
			return (net.sf.saxon.expr.sort.AtomicComparer)Comparer;
		}
	}
}
