/*
 * Adjunct for a general node pattern, holding its node test, that test's adjunct and the pattern's
 * equivalent expression. Name and type optimisation first ask the node test adjunct. If it does
 * not answer null, they rewrite the equivalent expression into a boolean test over sibling or
 * ancestor nodes. applyAxis instead filters an axis step by the equivalent expression.
 */
#region Using directives

using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.@functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using com.weldelia.ee.pattern.preconditions;

#endregion

namespace com.weldelia.ee.pattern
{
	public class GeneralNodePatternADJ : PatternADJ
	{
		internal NodeTest itemType;

		internal NodeTestADJ nodeTestADJ;

		internal net.sf.saxon.expr.Expression equivalentExpr;

		#region Constructors

		/// <summary>
		/// The item type is cast to NodeTest, so a pattern whose item type is not a node test fails
		/// here.
		/// </summary>
		public GeneralNodePatternADJ(net.sf.saxon.pattern.Pattern p) : base(p)
		{
			GeneralNodePattern gnp = (GeneralNodePattern)p;
			itemType = (NodeTest)gnp.getItemType();
			equivalentExpr = gnp.getEquivalentExpr();
			nodeTestADJ = Adjunct.getNodeTestAdjunct(itemType);
		}

		#endregion

		#region Methods

		/// <summary>
		/// A null analysis gives null. Otherwise positional forms are recast as counts or emptiness
		/// checks. last() becomes empty(following-sibling::type). An is-last filter becomes
		/// exists(...) when its condition is false and empty(...) when it is true. Forms not
		/// matched here are wrapped as they are.
		/// </summary>
		private net.sf.saxon.pattern.Pattern optimizeReduce(object analysis)
		{
			if (analysis == null)
			{
				return null;
			}
			net.sf.saxon.expr.Expression equivExpr = equivalentExpr;
			if (equivalentExpr is LastItemExpression)
			{
				AxisExpression ae = new AxisExpression(AxisInfo.FOLLOWING_SIBLING, itemType);
				equivExpr = SystemFunction.makeCall("empty", getRetainedStaticContext(), new net.sf.saxon.expr.Expression[]{ae});
			}
			else
			{
				if (equivalentExpr is FilterExpression)
				{
					FilterExpression fequivExpr = (FilterExpression)equivalentExpr;
					if (fequivExpr.getFilter() is IsLastExpression)
					{
						AxisExpression ae = new AxisExpression(AxisInfo.FOLLOWING_SIBLING, itemType);
						equivExpr = SystemFunction.makeCall(!((IsLastExpression)fequivExpr.getFilter()).getCondition() ? "exists" : "empty", getRetainedStaticContext(), new net.sf.saxon.expr.Expression[]{ae});
					}
				}
				else
				{
					if (equivalentExpr is SubscriptExpression)
					{
						SubscriptExpression equivSubscript = (SubscriptExpression)equivalentExpr;
						net.sf.saxon.expr.Expression subscript = equivSubscript.getSubscript();
						net.sf.saxon.expr.Expression baseExpr = equivSubscript.getBaseExpression();
						// Only an integer literal subscript is rewritten. A filter base, or a tail
						// over a filter, is moved to preceding-sibling. A slash path is moved to
						// the ancestor axis with its start and step node tests swapped.
						if (subscript is Literal && ((Literal)subscript).getValue() is IntegerValue)
						{
							net.sf.saxon.expr.Expression[] arguments = new net.sf.saxon.expr.Expression[1];
							if (baseExpr is FilterExpression)
							{
								FilterExpression fExpr = (FilterExpression)baseExpr;
								fExpr.setBase(new AxisExpression(AxisInfo.PRECEDING_SIBLING, ((AxisExpression)fExpr.getBase()).getNodeTest()));
								arguments[0] = fExpr;
							}
							else
							{
								if (baseExpr is TailExpression)
								{
									TailExpression te = (TailExpression)baseExpr;
									FilterExpression fe = (FilterExpression)te.getBaseExpression();
									fe.setBase(new AxisExpression(AxisInfo.PRECEDING_SIBLING, ((AxisExpression)fe.getBase()).getNodeTest()));
									arguments[0] = te;
								}
								else
								{
									if (baseExpr is SlashExpression)
									{
										SlashExpression se = (SlashExpression)baseExpr;
										NodeTest snt = ((AxisExpression)se.getStep()).getNodeTest();
										NodeTest ent = ((AxisExpression)se.getStart()).getNodeTest();
										se.setStart(new AxisExpression(AxisInfo.ANCESTOR, snt));
										se.setStep(new AxisExpression(AxisInfo.ANCESTOR, ent));
										arguments[0] = se;
									}
								}
							}
							net.sf.saxon.expr.Expression count = SystemFunction.makeCall("count", getRetainedStaticContext(), arguments);
							CompareToIntegerConstant cici = null;
							try
							{
								// The constant is one less than the subscript, so subscript 3
								// compares the count against 2 using operator code 50.
								cici = new CompareToIntegerConstant(count, 50, ((IntegerValue)((Literal)subscript).getValue()).longValue() - 1);
							}
							catch (XPathException e)
							{
								e.printStackTrace();
							}
							equivExpr = cici;
						}
					}
					else
					{
						// A tail starting at position n compares the count of matching preceding
						// siblings against n - 1, so start 4 gives 3, using code 54.
						if (equivalentExpr is TailExpression)
						{
							TailExpression te = (TailExpression)equivalentExpr;
							FilterExpression fe = (FilterExpression)te.getBaseExpression();
							net.sf.saxon.expr.Expression[] arguments = new net.sf.saxon.expr.Expression[1];
							fe.setBase(new AxisExpression(AxisInfo.PRECEDING_SIBLING, ((AxisExpression)fe.getBase()).getNodeTest()));
							arguments[0] = fe;
							net.sf.saxon.expr.Expression count = SystemFunction.makeCall("count", getRetainedStaticContext(), arguments);
							equivExpr = new CompareToIntegerConstant(count, 54, te.getStart() - 1);
						}
					}
				}
			}
			BooleanExpressionPattern bep = new BooleanExpressionPattern(equivExpr);
			return bep;
		}

		public override net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			object analysis = nodeTestADJ.optimizeForName(fingerprint);
			return optimizeReduce(analysis);
		}

		public override net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			object analysis = nodeTestADJ.optimizeForType(type);
			return optimizeReduce(analysis);
		}

		/// <summary>
		/// Builds axis::itemType[equivalentExpr] as a boolean expression pattern carrying this
		/// pattern's location info.
		/// </summary>
		public override net.sf.saxon.pattern.Pattern applyAxis(byte axis)
		{
			byte a = axis;
			AxisExpression itemTypeAxis = new AxisExpression(a, itemType);
			FilterExpression fe = new FilterExpression(itemTypeAxis, equivalentExpr);
			BooleanExpressionPattern bep = new BooleanExpressionPattern(fe);
			copyLocationInfo(bep);
			return bep;
		}

		/// <summary>
		/// Parameterless overload, distinct from getPreconditions(PatternOptimizationEE); it
		/// returns a new empty set on each call.
		/// </summary>
		public virtual java.util.Set getPreconditions()
		{
			return new java.util.HashSet();
		}

		#endregion
	}
}
