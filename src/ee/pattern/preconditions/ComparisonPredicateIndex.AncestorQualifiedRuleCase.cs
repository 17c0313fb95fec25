/*
 * Checks the ancestor or parent part of an indexed rule whose pattern is an
 * AncestorQualifiedPattern. The constructor splits that pattern into the upper pattern and the
 * upwards axis. Matching runs the inherited check first. It then walks upward from the item along
 * that axis and tests each node against the upper pattern.
 */
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		public class AncestorQualifiedRuleCase : RuleCase
		{
			public Pattern upperPattern;
			public int upwardsAxis;
			public AncestorQualifiedRuleCase(ComparisonPredicateIndex ComparisonPredicateIndexe, Rule rule)
				: base(ComparisonPredicateIndexe, rule)
			{
				// The cast assumes the rule's pattern is an AncestorQualifiedPattern, which
				// makeRuleCase checks before it builds this case.
				AncestorQualifiedPattern aqp =
					(AncestorQualifiedPattern)rule.getPattern();
				this.upperPattern = aqp.getUpperPattern();
				this.upwardsAxis = (int)aqp.getUpwardsAxis();
			}
			/// <summary>
			/// Each node is tested with matchesBeneathAnchor before the anchor test, so curAnc
			/// itself is the last node tried before the ancestor walks give up with false.
			/// </summary>
			private bool matchesUpperPattern(NodeInfo item,
				NodeInfo curAnc, XPathContext context)
			{
				switch (upwardsAxis)
				{
					case AxisInfo.ANCESTOR:
					{
						for (NodeInfo parent = item.getParent();
							parent != null;
							parent = parent.getParent())
						{
							if (upperPattern.matchesBeneathAnchor(parent,
								curAnc,
								context))
							{
								return true;
							}
							if (parent.isSameNodeInfo(curAnc))
							{
								return false;
							}
						}
						return false;
					}
					case AxisInfo.PARENT:
					{
						// Only the immediate parent is tried, so an item with no parent, such as a
						// document root, fails.
						NodeInfo parent = item.getParent();
						return (parent != null && upperPattern.matchesBeneathAnchor(parent,
							curAnc,
							context));
					}
					case AxisInfo.ANCESTOR_OR_SELF:
					{
						// Unlike ANCESTOR, the walk starts at the item itself.
						for (NodeInfo parent = item;
							parent != null;
							parent = parent.getParent())
						{
							if (upperPattern.matchesBeneathAnchor(parent,
								curAnc,
								context))
							{
								return true;
							}
							if (parent.isSameNodeInfo(curAnc))
							{
								return false;
							}
						}
						return false;
					}
					default:
					{
						// Any axis other than these three fails only when a match is attempted,
						// not when the case is built.
						throw new
							XPathException("Unsupported axis " +
								AxisInfo.axisName[
									this.upwardsAxis] +
								" in pattern");
					}
				}
			}
			public override bool matches(Item item, XPathContext context)
			{
				// Items that are not nodes never match, because there is no ancestry to walk. The
				// anchor passed is null.
				return base.matches(item, context) &&
					(item is NodeInfo &&
						matchesUpperPattern((NodeInfo)item, null, context));
			}
			public override void explain(ExpressionPresenter
											 
											@out)
			{
				@out.startElement("ancestorQualifiedRuleCase");
				@out.emitAttribute("axis", Integer.toString(this.upwardsAxis));
				this.upperPattern.export(@out);
				((Rule)this.rule.getObject()).export(@out, false);
				@out.endElement();
			}
		}
	}
}
