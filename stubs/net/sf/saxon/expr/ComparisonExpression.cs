// Stand-in for the base engine's ComparisonExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface ComparisonExpression
	{
		Expression getLhsExpression();

		Expression getRhsExpression();

		Expression[] getOperands();

		int getSingletonOperator();

		net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer();

		bool convertsUntypedToOther();
	}
}
