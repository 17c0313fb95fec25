/*
 * The single concrete index kind used here, built by both the equality and the DITA class-token
 * detectors.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		internal sealed class IndexBasePP : IndexBase
		{
			internal IndexBasePP(ComparisonPredicateIndex ComparisonPredicateIndexe,
				Pattern pattern, Expression commaExpr, AtomicComparer atomicComparer)
				: base(ComparisonPredicateIndexe)
			{
				basePattern = pattern;
				comparisonLHS = commaExpr;
				comparer = atomicComparer;
			}
	
			public override bool equals(object obj)
			{
				if (obj is IndexBasePP)
				{
					IndexBasePP other = (IndexBasePP)obj;
					// Two rules with the same base pattern, the same LHS expression and the same
					// collation URI share one key, and so share one RuleIndex in the indicies map.
					return Object.instancehelper_equals(basePattern, other.basePattern) &&
						Object.instancehelper_equals(comparisonLHS, other.comparisonLHS) &&
						java.lang.String.instancehelper_equals(comparer.getCollator().getCollationURI(),
						                             other.comparer.getCollator().getCollationURI());
				}
				return false;
			}
	
			public override SequenceIterator eval(Item item,
				XPathContext context)
			{
				// A null result means the base pattern did not match. An empty iterator means it
				// matched but the LHS produced no values.
				return (!basePattern.matches(item, context) ? null : makeIterator(item, context));
			}
		}
	}
}
