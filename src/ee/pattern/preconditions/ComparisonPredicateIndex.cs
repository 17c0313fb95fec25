/*
 * Builds a lookup structure for template rules whose predicates compare something computed from
 * the node with fixed literal values. add inspects each rule's pattern. Either an equality
 * comparison or, in DITA mode, a contains test on a class attribute is turned into an IndexBasePP
 * key plus literal values. Rules with the same key share a RuleIndex that collects one ValueObject
 * per literal value. optimize must run after all rules are added. It builds the per-value RuleCase
 * lists and drops indexes that stay below minRules. makeRuleSearchState hands the finished index
 * and a mode to IndexMatcher.
 */
using System;
using com.weldelia.ee.expr;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		/// <summary>
		/// Read only by the constructor, so changing it affects only instances created afterwards.
		/// </summary>
		public static int DEFAULT_MIN_RULES;
		/// <summary>
		/// Keyed by IndexBase, whose constant hash leaves equals to pick out the matching
		/// RuleIndex.
		/// </summary>
		[Signature("Ljava/util/Map<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$IndexBase;Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$RuleIndex;>;")]
		public Map indicies;
		private bool dita;
		/*  minimum number of rules before we start indexing*/
		private int minRules;
		internal static StructuredQName classQName;
		internal static StringLiteral whitespaceRegex;
		static ComparisonPredicateIndex()
		{
			DEFAULT_MIN_RULES = 6;
			// The no-namespace name class, which the DITA detector requires on the attribute axis
			// step.
			classQName = new StructuredQName("", "", "class");
			// Used as the separator when the DITA detector builds a tokenize call over the class
			// attribute.
			whitespaceRegex = new StringLiteral("\\s+");

		}
		public ComparisonPredicateIndex()
		{
			dita = false;
			minRules = DEFAULT_MIN_RULES;
			indicies = new HashMap();
		}
		public virtual void add(Rule r)
		{
			ComparisonPredicateIndex.IndexAndRHS ib = maybeIndexable(r);
			// A rule is indexed only when a detector succeeds and the fixed side is a Literal. Any
			// other rule is left out of the index entirely.
			if (ib != null && ib.values is Literal)
			{
				ComparisonPredicateIndex.IndexBase key = ib.ib;
				ComparisonPredicateIndex.RuleIndex value = (ComparisonPredicateIndex.RuleIndex)indicies.get(key);
				if (value == null)
				{
					value = new ComparisonPredicateIndex.RuleIndex(this);
					indicies.put(key, value);
				}
				// The fixed side is cast to Literal, so an indexable rule must compare against a
				// literal; rules comparing against any other expression are skipped above.
				GroundedValue val =
					((Literal)ib.values).getValue();
				// Each item of the literal becomes its own entry for the same rule. A literal
				// holding two atomic values adds two ValueObjects that both point at r.
				UnfailingIterator iter = val.iterate();
				Item item;
				while ((item = iter.next()) != null)
				{
					// This cast requires the literal to hold only atomic items.
					AtomicValue atomicValue =
						((AtomicValue)item);
					ComparisonPredicateIndex.ValueObject vo =
						new ComparisonPredicateIndex.ValueObject(this,atomicValue,
						                                                                                        r);
					value.add(vo);
				}
			}
		}
		private ComparisonPredicateIndex.RuleCase makeRuleCase(
			Rule rule)
		{
			// AncestorQualifiedPattern rules also get a walk over the upper pattern. All other
			// rules get a RuleCase that accepts every item.
			Pattern pat = rule.getPattern();
			if (pat is AncestorQualifiedPattern)
			{
				return (new ComparisonPredicateIndex.AncestorQualifiedRuleCase(this,
																				rule));
			}
			return new ComparisonPredicateIndex.RuleCase(this, rule);
		}
		/* @Nullable*/
		public virtual ComparisonPredicateIndex.IndexAndRHS maybeDITAIndexable(AncestorQualifiedPattern p)
		{
			if (p.getBasePattern() is PatternWithPredicate)
			{
				// The ancestor qualifier is not part of the key. It is checked later by
				// AncestorQualifiedRuleCase.
				return maybeDITAIndexable((PatternWithPredicate)p.getBasePattern());
			}
			return null;
		}

		/* @Nullable*/
		public virtual ComparisonPredicateIndex.IndexAndRHS maybeDITAIndexable(PatternWithPredicate p)
		{
			Expression pred = p.getPredicate();
			if (pred is SystemFunctionCall)
			{
				SystemFunctionCall sf = (SystemFunctionCall)pred;
				// The predicate must be a contains call whose first argument, reduced by its
				// adjunct, is an attribute axis step named class.
				if (sf.isCallOn((Class)typeof(Contains)))
				{
					Expression arg0 = sf.getArg(0);
					ExpressionADJ arg0Adjunct = Adjunct.getExpressionAdjunct(arg0);
					ExpressionADJ arg0important = arg0Adjunct.important();
					if (arg0important is AxisExpressionADJ &&
						((AxisExpressionADJ)arg0important).getAxis() == AxisInfo.ATTRIBUTE &&
						((AxisExpressionADJ)arg0important).getNodeTest().getMatchingNodeName()
							.equals(classQName))
					{
						Expression arg1 = sf.getArg(1);
						if (arg1 is StringLiteral)
						{
							string token = ((StringLiteral)arg1).getStringValue();
							// Only literals that both begin and end with a space qualify. For
							// example, ' note ' is accepted and 'note' is not.
							if (token.StartsWith(" ", StringComparison.Ordinal) &&
								token.EndsWith(" ", StringComparison.Ordinal))
							{
								/*  The index RHS value*/
								StringLiteral rhs = new
									StringLiteral(java.lang.String.instancehelper_replaceAll(token, "^\\s+|\\s++$", ""));
								/*  The index la promise for the for the LHS value - will be a sequence of
								tokens the list of which we build the index against*/
								Expression lhs = SystemFunction.makeCall(
									"tokenize",
									sf.getRetainedStaticContext(), arg0, whitespaceRegex
									);
								return new ComparisonPredicateIndex.IndexAndRHS(this,
									new ComparisonPredicateIndex.IndexBasePP(this,
										p.getBasePattern(), lhs, CodepointCollatingComparer.getInstance()), rhs);
							}
						}
					}
				}
			}
			return null;
		}
		/* @Nullable*/
		public virtual ComparisonPredicateIndex.IndexAndRHS maybeIndexable(AncestorQualifiedPattern p)
		{
			if (p.getBasePattern() is PatternWithPredicate)
			{
				return maybeIndexable((PatternWithPredicate)p.getBasePattern());
			}
			return null;
		}
		/* @Nullable*/
		private ComparisonPredicateIndex.IndexAndRHS maybeIndexable(PatternWithPredicate pattern)
		{
			Expression ce = pattern.getPredicate();
			if (ce is ComparisonExpression)
			{
				ComparisonExpression comp = (ComparisonExpression)pattern.getPredicate();
				// Only predicates with the equality operator qualify. Other operators return null.
				if (comp.getSingletonOperator() == Token.FEQ)
				{
					// For a MANY_TO_ONE general comparison, the right operand is indexed and the
					// left operand supplies the values. In every other case the left operand is
					// indexed and the right operand supplies the values.
					if (comp is GeneralComparison &&
						((GeneralComparison)comp).getComparisonCardinality() ==
							GeneralComparison.MANY_TO_ONE)
					{
						return new ComparisonPredicateIndex.IndexAndRHS(this,
							new ComparisonPredicateIndex.IndexBasePP(this, pattern.getBasePattern(),
								comp.getRhsExpression(), comp.getAtomicComparer()),
							comp.getLhsExpression());
					}
					else
					{
						return new ComparisonPredicateIndex.IndexAndRHS(this,
							new ComparisonPredicateIndex.IndexBasePP(this, pattern.getBasePattern(),
								comp.getLhsExpression(), comp.getAtomicComparer()),
							comp.getRhsExpression());
					}
				}
			}

			return null;
		}
		private ComparisonPredicateIndex.IndexAndRHS maybeIndexable(Rule r)
		{
			Pattern p = r.getPattern();
			// In DITA mode, a predicate or ancestor-qualified pattern takes only the DITA
			// detector's result, even when that result is null. The general equality detector is
			// used only when DITA mode is off.
			if (dita)
			{
				if (p is PatternWithPredicate)
				{
					return maybeDITAIndexable((PatternWithPredicate)p);
				}
				else
				{
					if (p is AncestorQualifiedPattern)
					{
						return maybeDITAIndexable((AncestorQualifiedPattern)p);
					}
				}
			}
			if (p is PatternWithPredicate)
			{
				return maybeIndexable((PatternWithPredicate)p);
			}
			else
			{
				if (p is AncestorQualifiedPattern)
				{
					return maybeIndexable((AncestorQualifiedPattern)p);
				}
			}
			return null;
		}
		public virtual IndexMatcher makeRuleSearchState(SimpleMode mode)
		{
			return new IndexMatcher(this,mode);
		}
		public virtual void setDita(bool dita)
		{
			bool val = dita;
			this.dita = val;
		}
		public virtual void setMinRules(int minRules)
		{
			this.minRules = minRules;
		}
		public virtual void explain(ExpressionPresenter
										 
										  @out)
		{
			@out.startElement("comparisonPredicateIndexes");
			Iterator iterator = indicies.keySet().iterator();
			while (iterator.hasNext())
			{
				ComparisonPredicateIndex.IndexBase ib =
					(ComparisonPredicateIndex.IndexBase)iterator.next();
				@out.startElement("indexSet");
				ib.explain(@out);
				((ComparisonPredicateIndex.RuleIndex)indicies.get(ib)).explain(@out);
				@out.endElement();
			}
			@out.endElement();
		}
		public virtual int size()
		{
			// Gives 0 both when the map is null and when it is empty.
			return indicies == null || indicies.size() <= 0 ? 0 : indicies.size();
		}
		public virtual void optimize()
		{
			// A fresh map replaces the old one, so indexes whose RuleIndex built no cases
			// disappear from later lookups and explain output.
			HashMap newIndicies = new HashMap();
			Iterator iterator = indicies.keySet().iterator();
			while (iterator.hasNext())
			{
				ComparisonPredicateIndex.IndexBase ib =
					(ComparisonPredicateIndex.IndexBase)iterator.next();
				ComparisonPredicateIndex.RuleIndex ri =
					(ComparisonPredicateIndex.RuleIndex)indicies.get(ib);
				// Each RuleIndex applies the same minRules threshold. Calling optimize a second
				// time appends the rule cases again, because the lists are extended rather than
				// rebuilt.
				ri.optimize(minRules);
				if (ri.size() > 0)
				{
					newIndicies.put(ib, ri);
				}
			}
			indicies = newIndicies;
		}
	}
}
