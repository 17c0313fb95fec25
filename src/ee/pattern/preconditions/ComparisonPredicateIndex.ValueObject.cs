/*
 * One atomic value taken from a rule's literal, paired with the rule it came from.
 */
using IKVM.Attributes;
using net.sf.saxon.expr.sort;
using net.sf.saxon.value;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		public class ValueObject : Object
		{
			[Signature("Lnet/sf/saxon/value/ObjectValue<TR;>;")]
			public ObjectValue value;

			public AtomicMatchKey index;
	
			[Signature(
				"(Lnet/sf/saxon/value/AtomicValue;TR;)V")]
			internal ValueObject(ComparisonPredicateIndex ComparisonPredicateIndexe, AtomicValue index, object value)
			{
				// The value is stored by its map key, so RuleIndex lookups compare keys under the
				// rules of asMapKey rather than by plain object identity.
				this.index = index.asMapKey();
				this.value = new ObjectValue(value);
			}
		}
	}
}
