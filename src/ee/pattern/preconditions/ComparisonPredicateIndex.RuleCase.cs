/*
 * The base check attached to an indexed rule: it holds the rule wrapped in an ObjectValue and
 * matches every item. Subclasses such as AncestorQualifiedRuleCase add their own conditions.
 */
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.value;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		public class RuleCase : Object
		{
			[Signature("Lnet/sf/saxon/value/ObjectValue<Lnet/sf/saxon/trans/Rule;>;"
			)]
			public ObjectValue rule;
			public RuleCase(ComparisonPredicateIndex ComparisonPredicateIndexe, Rule rule)
			{
				this.rule = new ObjectValue(rule);
			}
			public virtual bool matches(Item item, XPathContext context)
			{
				// The base case accepts every item. Any further filtering comes from an overriding
				// subclass.
				return true;
			}
			public virtual void explain(ExpressionPresenter
											
											@out)
			{
				@out.startElement("ruleCase");
				((Rule)rule.getObject()).export(@out, false);
				@out.endElement();
			}
		}
	}
}
