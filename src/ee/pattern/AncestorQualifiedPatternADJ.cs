/*
 * Adjunct for a pattern that qualifies a base pattern by requiring a node reached along an upward
 * axis to match an upper pattern. The constructor splits the pattern into base, upper and axis,
 * and fetches an adjunct for each part. Name and type optimisation, indexing and preconditions are
 * driven mainly by the base adjunct, with the upper part re-attached or turned into an axis step.
 * processRewrites rebuilds the pattern through updated() whenever either part's adjunct changed.
 */
#region Using directives

using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.@functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.ee.pattern.preconditions;

#endregion

namespace com.weldelia.ee.pattern
{
	public class AncestorQualifiedPatternADJ : PatternADJ
	{
		/// <summary>
		/// basePattern and upperPattern are set only in the constructor; processRewrites replaces
		/// just the adjunct fields.
		/// </summary>
		internal net.sf.saxon.pattern.Pattern basePattern;

		internal net.sf.saxon.pattern.Pattern upperPattern;

		internal PatternADJ basePatternADJ;

		internal PatternADJ upperPatternADJ;

		internal byte upwardsAxis;

		#region Constructors

		/// <summary>
		/// Casts p to AncestorQualifiedPattern, so any other pattern kind fails here with an
		/// invalid cast.
		/// </summary>
		public AncestorQualifiedPatternADJ(net.sf.saxon.pattern.Pattern p) : base(p)
		{
			AncestorQualifiedPattern aqp = (AncestorQualifiedPattern)p;
			basePattern = aqp.getBasePattern();
			basePatternADJ = Adjunct.getPatternAdjunct(basePattern);
			upperPattern = aqp.getUpperPattern();
			upperPatternADJ = Adjunct.getPatternAdjunct(upperPattern);
			upwardsAxis = aqp.getUpwardsAxis();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shared tail of the name and type optimisations. A null analysis passes through as null;
		/// otherwise the reduced base is re-qualified with the same upper pattern and axis, and the
		/// location info is copied.
		/// </summary>
		private net.sf.saxon.pattern.Pattern optimizeReduce(object analysis)
		{
			if (analysis == null)
			{
				return null;
			}
			AncestorQualifiedPattern q = new AncestorQualifiedPattern((net.sf.saxon.pattern.Pattern)analysis, upperPattern, upwardsAxis);
			return copyLocationInfo(q);
		}

		/// <summary>
		/// Builds from the current adjuncts' patterns, so the result reflects any replacements made
		/// by processRewrites.
		/// </summary>
		public virtual Adjunct updated()
		{
			AncestorQualifiedPattern q = new AncestorQualifiedPattern(basePatternADJ.pattern, upperPatternADJ.pattern, upwardsAxis);
			q.setRetainedStaticContext(getRetainedStaticContext());
			return Adjunct.getPatternAdjunct(q);
		}

		/// <summary>
		/// Only the base adjunct is consulted; the upper pattern is kept as it is.
		/// </summary>
		public override net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			return optimizeReduce((object)basePatternADJ.optimizeForName(fingerprint));
		}

		public override net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			return optimizeReduce((object)basePatternADJ.optimizeForType(type));
		}

		/// <summary>
		/// There are three outcomes. An upper node test becomes a predicate on the optimised base,
		/// as in base[axis::test]. The listed compound upper kinds become an intersection of the
		/// base with the upper pattern shifted onto the upward axis. Any other upper kind leaves
		/// the pattern unchanged.
		/// </summary>
		public override net.sf.saxon.pattern.Pattern optimizePattern()
		{
			net.sf.saxon.pattern.Pattern basePatternPlus = basePatternADJ.optimizePattern();
			if (upperPattern is NodeTestPattern)
			{
				AxisExpression selectExpression = new AxisExpression(upwardsAxis, ((NodeTestPattern)upperPattern).getNodeTest());
				PatternWithPredicate pwp = new PatternWithPredicate(basePatternPlus, selectExpression);
				copyLocationInfo(pwp);
				return PatternADJ.optimizePattern(pwp);
			}
			if (upperPattern is PatternWithPredicate || upperPattern is GeneralPositionalPattern || upperPattern is SimplePositionalPattern || upperPattern is AncestorQualifiedPattern || upperPattern is GeneralNodePattern)
			{
				net.sf.saxon.pattern.Pattern upperPatternPlus = upperPatternADJ.applyAxis(upwardsAxis);
				IntersectPattern upperIntersect = new IntersectPattern(basePatternPlus, upperPatternPlus);
				copyLocationInfo(upperIntersect);
				return PatternADJ.optimizePattern(upperIntersect);
			}
			return pattern;
		}

		/// <summary>
		/// When both parts are plain node tests, this builds axis::baseTest[upwardsAxis::upperTest]
		/// as a boolean expression pattern. A general positional base is subscripted by its
		/// position first. Other combinations return this pattern itself.
		/// </summary>
		public override net.sf.saxon.pattern.Pattern applyAxis(byte axis)
		{
			byte a = axis;
			net.sf.saxon.pattern.Pattern basePatternPlus = pattern;
			if (basePattern is NodeTestPattern && upperPattern is NodeTestPattern)
			{
				net.sf.saxon.expr.Expression @base = new AxisExpression(a, ((NodeTestPattern)basePattern).getNodeTest());
				net.sf.saxon.expr.Expression step = new AxisExpression(upwardsAxis, ((NodeTestPattern)upperPattern).getNodeTest());
				FilterExpression fe = new FilterExpression(@base, step);
				basePatternPlus = new BooleanExpressionPattern(fe);
			}
			else
			{
				if (basePattern is GeneralPositionalPattern && upperPattern is NodeTestPattern)
				{
					GeneralPositionalPattern gpp = (GeneralPositionalPattern)basePattern;
					net.sf.saxon.expr.Expression @base = new AxisExpression(a, gpp.getNodeTest());
					net.sf.saxon.expr.Expression subscripted = new SubscriptExpression(@base, ((GeneralPositionalPattern)basePattern).getPositionExpr());
					net.sf.saxon.expr.Expression step = new AxisExpression(upwardsAxis, ((NodeTestPattern)upperPattern).getNodeTest());
					FilterExpression fe = new FilterExpression(subscripted, step);
					basePatternPlus = new BooleanExpressionPattern(fe);
				}
			}
			copyLocationInfo(basePatternPlus);
			return basePatternPlus;
		}

		/// <summary>
		/// When t is exactly the required upward step, with the same axis and an equal node test,
		/// only the base pattern is returned.
		/// </summary>
		public override net.sf.saxon.pattern.Pattern evaluateAgainstBoolean(net.sf.saxon.expr.Expression t, PatternOptimizationEE patternOptimizationEE)
		{
			if (t is AxisExpression)
			{
				AxisExpression axisExpr = (AxisExpression)t;
				if (upwardsAxis == axisExpr.getAxis() && upperPattern is NodeTestPattern && java.lang.Object.instancehelper_equals((object)((NodeTestPattern)upperPattern).getNodeTest(), (object)axisExpr.getNodeTest()))
				{
					return basePattern;
				}
			}
			return pattern;
		}

		/// <summary>
		/// Adds to the set returned by the base adjunct. An upper node test adds the step
		/// upwardsAxis::test, and a predicate upper pattern adds its own preconditions mapped onto
		/// the axis. Other upper kinds add nothing.
		/// </summary>
		public override java.util.Set getPreconditions(PatternOptimizationEE patternOptimization)
		{
			java.util.Set upstreamPreconditions = basePatternADJ.getPreconditions(patternOptimization);
			if (upperPattern is NodeTestPattern)
			{
				NodeTest nt = ((NodeTestPattern)upperPattern).getNodeTest();
				AxisExpression axisExpr = new AxisExpression(upwardsAxis, nt);
				axisExpr.setRetainedStaticContext(getRetainedStaticContext());
				upstreamPreconditions.add(axisExpr);
			}
			else
			{
				if (upperPattern is PatternWithPredicate)
				{
					java.util.Set upperPatternPreconditions = RealPreconditions.applyAxis(upwardsAxis, upperPatternADJ.getPreconditions(patternOptimization));
					if (upperPatternPreconditions != null)
					{
                        java.util.Iterator it = (java.util.Iterator)upperPatternPreconditions.iterator();
                        while (true)
                        {
							if (!it.hasNext())
							{
								break;
							}
							net.sf.saxon.expr.Expression precondition = (net.sf.saxon.expr.Expression)it.next();
							precondition.setRetainedStaticContext(getRetainedStaticContext());
					    }
						upstreamPreconditions.addAll(upperPatternPreconditions);
					}
					return upstreamPreconditions;
				}
			}
			return upstreamPreconditions;
		}

		/// <summary>
		/// Null from both parts means nothing changed, so null is returned.
		/// </summary>
		public override Adjunct processRewrites(PatternOptimizationEE patternOptimization)
		{
			Adjunct basePatternAdj = basePatternADJ.processRewrites(patternOptimization);
			Adjunct upperPatternAdj = upperPatternADJ.processRewrites(patternOptimization);
			if (basePatternAdj == null && upperPatternAdj == null)
			{
				return null;
			}
			if (basePatternAdj != null)
			{
				basePatternADJ = (PatternADJ)basePatternAdj;
			}
			if (upperPatternAdj != null)
			{
				upperPatternADJ = (PatternADJ)upperPatternAdj;
			}
			return updated();
		}

		/// <summary>
		/// Only base indexations are collected; a null result from the base yields an empty set
		/// rather than null.
		/// </summary>
		public override java.util.Set index(java.util.List idfl)
		{
			java.util.HashSet indexations = new java.util.HashSet();
			java.util.Set someIndexations = basePatternADJ.index(idfl);
			if (someIndexations != null)
			{
				indexations.addAll(someIndexations);
			}
			return indexations;
		}

		#endregion
	}
}
