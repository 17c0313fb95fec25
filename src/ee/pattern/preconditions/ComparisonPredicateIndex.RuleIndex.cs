/*
 * Holds the rules that share one index key. add collects value and rule pairs, and optimize later
 * groups them into lists of RuleCase under each atomic match key. iterator serves lookups from
 * those lists.
 */
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr.sort;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		public class RuleIndex : Object
		{
			/// <summary>
			/// Filled by add in the order values are met. This list is not consulted by iterator,
			/// which reads only ruleCases.
			/// </summary>
			[Signature(
				"Ljava/util/List<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$ValueObject<Lnet/sf/saxon/trans/Rule;>;>;"
				)]
			private List valueObjects;

			/// <summary>
			/// Stays empty until optimize runs, so lookups before then find nothing.
			/// </summary>
			[Signature(
				"Ljava/util/Map<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Ljava/util/List<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$RuleCase;>;>;"
				)]
			private Map ruleCases;
			private ComparisonPredicateIndex outer;
			public RuleIndex(ComparisonPredicateIndex ComparisonPredicateIndexe)
			{
				outer = ComparisonPredicateIndexe;
				valueObjects = new ArrayList();
				ruleCases = new HashMap();
			}
			public virtual void add(
				ComparisonPredicateIndex.ValueObject vo)
			{
				valueObjects.add(vo);
			}
			[Signature(
				"(Lnet/sf/saxon/expr/sort/AtomicMatchKey;)Ljava/util/Iterator<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$RuleCase;>;"
				
				)]
			internal virtual Iterator iterator(
				AtomicMatchKey key)
			{
				List list = (List)ruleCases.get(key);
				// A key with no rule cases gives null rather than an empty iterator, so callers
				// must check for null.
				return (list == null ? null : list.iterator());
			}
			public virtual void explain(net.sf.saxon.trace.ExpressionPresenter @out)
			{
				@out.startElement("ruleIndex");
				java.util.Iterator itr = ruleCases.keySet().iterator();
				while (itr.hasNext())
				{
					AtomicMatchKey key =
						(AtomicMatchKey)itr.next();
					@out.startElement("ruleCases");
					@out.emitAttribute("key", key.asAtomic().getStringValue());
					java.util.Iterator cases = ((List)ruleCases.get(key)).iterator();
					while (cases.hasNext())
					{
						ComparisonPredicateIndex.RuleCase rc =
							(ComparisonPredicateIndex.RuleCase)cases.next();
						rc.explain(@out);
					}
					@out.endElement();
				}
				@out.endElement();
			}
			public virtual int size()
			{
				// Counts distinct keys, not rules. ComparisonPredicateIndex.optimize drops any
				// index where this is zero.
				return ruleCases.size();
			}
			public virtual void optimize(int minRules)
			{
				// The threshold counts value objects, not rules. With minRules 6, one rule whose
				// literal holds two values plus four single-value rules make 6 entries and are
				// indexed. Five single-value rules make 5 entries and are left empty.
				if (valueObjects.size() >= minRules)
				{
					java.util.Iterator itr = valueObjects.iterator();
					while (itr.hasNext())
					{
						ComparisonPredicateIndex.ValueObject vo =
							(ComparisonPredicateIndex.ValueObject)itr.next();
						// Several values of the same rule, or several rules with an equal key,
						// append to one list in the order they were added.
						List lst = (List)ruleCases.get(vo.index);
						if (lst == null)
						{
							lst = new ArrayList();
							ruleCases.put(vo.index, lst);
						}
						Rule rule = (Rule)vo.value.getObject();
						lst.add(outer.makeRuleCase(rule));
					}
				}
			}
		}
	}
}
