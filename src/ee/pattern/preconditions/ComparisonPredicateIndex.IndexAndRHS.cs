/*
 * Pairs an index definition with the expression that supplies the fixed values to compare against.
 * ComparisonPredicateIndex.add only keeps pairs whose expression is a Literal.
 */
using net.sf.saxon.expr;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		public sealed class IndexAndRHS : Object
		{
			public IndexBase ib;
			public Expression values;
			public IndexAndRHS(
				ComparisonPredicateIndex paramComparisonPredicateIndex,
				IndexBase paramIndexBase, Expression paramExpression)
			{
				this.ib = paramIndexBase;
				this.values = paramExpression;
			}
		}
	}
}
