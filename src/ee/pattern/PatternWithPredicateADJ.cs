/*
 * Wraps a pattern made of a base pattern plus a predicate expression, and rewrites it by
 * delegating to adjuncts for each part. The constructor caches the base, the predicate and their
 * adjuncts. Optimization methods build a new pattern from the base adjunct's result, while
 * rewrite, unification and indexing methods combine results from both adjuncts. Several methods
 * overwrite the cached predicate or adjuncts, so later calls see those rewritten parts.
 */
using System;
using com.weldelia.ee.expr;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.pattern
{
	public class PatternWithPredicateADJ : PatternADJ
	{
		/// <summary>
		/// Rebuilds the pattern from the current adjuncts' pattern and expression, so it picks up
		/// adjuncts swapped in by processRewrites, and returns the adjunct for the new pattern.
		/// </summary>
		public virtual Adjunct updated()
		{
			PatternWithPredicate pattern = new PatternWithPredicate(basePatternADJ.pattern, predicateADJ.expr);
			return Adjunct.getPatternAdjunct(pattern);
		}

		public PatternWithPredicateADJ(Pattern p) : base(p)
		{
			// The cast assumes the wrapped pattern is a PatternWithPredicate; any other pattern
			// type throws here.
			PatternWithPredicate patternWithPredicate = (PatternWithPredicate)p;
			basePattern = patternWithPredicate.getBasePattern();
			basePatternADJ = Adjunct.getPatternAdjunct(basePattern);
			predicate = patternWithPredicate.getPredicate();
			predicateADJ = Adjunct.getExpressionAdjunct(predicate);
		}

		public override Pattern optimizeForName(int fingerprint)
		{
			// A null result from the base means it cannot match this name, so the whole pattern
			// cannot either.
			Pattern pattern = basePatternADJ.optimizeForName(fingerprint);
			if (pattern == null)
			{
				return null;
			}
			// Reoptimizes the predicate for an arbitrary item context and stores it back into the
			// field, so later methods use this version.
			predicate = predicateADJ.optimizeForContextType(new ContextItemStaticInfo(net.sf.saxon.type.Type.ITEM_TYPE, false));
			return copyLocationInfo(new PatternWithPredicate(pattern, predicate));
		}

		public override Pattern optimizeForType(int type)
		{
			Pattern pattern = basePatternADJ.optimizeForType(type);
			if (pattern == null)
			{
				return null;
			}
			predicate = predicateADJ.optimizeForContextType(new ContextItemStaticInfo(net.sf.saxon.type.Type.ITEM_TYPE, false));
			return copyLocationInfo(new PatternWithPredicate(pattern, predicate));
		}

		public override Pattern optimizePattern()
		{
			Pattern pattern = basePatternADJ.optimizePattern();
			BooleanExpressionPattern booleanExpressionPattern = null;
			// A universal base matches anything, so only the predicate decides, and a boolean base
			// is joined to the predicate with AND; any other base returns the wrapped pattern
			// unchanged.
			if (pattern is UniversalPattern)
			{
				booleanExpressionPattern = new BooleanExpressionPattern(predicate);
			}
			else
			{
				if (pattern is BooleanExpressionPattern)
				{
					booleanExpressionPattern = new BooleanExpressionPattern(new AndExpression(((BooleanExpressionPattern)pattern).getExpression(), predicate));
				}
				if (booleanExpressionPattern != null)
				{
					return copyLocationInfo(booleanExpressionPattern);
				}
				return this.pattern;
			}
			return copyLocationInfo(booleanExpressionPattern);
		}

		public override Pattern applyAxis(byte axis)
		{
			if (basePattern is NodeTestPattern)
			{
				// Produces a test of the form axis::nodetest[predicate]; only a node-test base
				// allows this, and other bases return the wrapped pattern.
				return copyLocationInfo(new BooleanExpressionPattern(new FilterExpression(new AxisExpression(axis, ((NodeTestPattern)basePattern).getNodeTest()), predicate)));
			}
			return this.pattern;
		}

		public override Pattern evaluateAgainstBoolean(Expression t, PatternOptimizationEE patternOptimizationEE)
		{
			Expression expression = predicateADJ.evaluateAgainstBoolean(t, patternOptimizationEE);
			// This is an identity comparison, so the same object means the predicate was not
			// simplified; a predicate known to be true drops out, leaving just the base pattern.
			if (expression == predicate)
			{
				return this.pattern;
			}
			if (preconditions.RealPreconditions.isTrue(expression))
			{
				return basePattern;
			}
			PatternWithPredicate patternWithPredicate = new PatternWithPredicate(basePattern, expression);
			patternWithPredicate.setRetainedStaticContext(getRetainedStaticContext());
			return patternWithPredicate;
		}

		public override Adjunct processRewrites(PatternOptimizationEE patternOptimization)
		{
			Adjunct rewrittenBase = basePatternADJ.processRewrites(patternOptimization);
			Adjunct rewrittenPredicate = predicateADJ.processRewrites(patternOptimization);
			// Null from both adjuncts means nothing was rewritten, and that null is passed on.
			if (rewrittenBase == null && rewrittenPredicate == null)
			{
				return null;
			}
			if (rewrittenBase != null)
			{
				basePatternADJ = (PatternADJ)rewrittenBase;
			}
			if (rewrittenPredicate != null)
			{
				predicateADJ = (ExpressionADJ)rewrittenPredicate;
			}
			return updated();
		}

		public override Pattern unify(PatternADJ source, optim.RewriteContext rc)
		{
			// Unification succeeds only when the source has the same shape and both base and
			// predicate unify; the result is the wrapped pattern itself.
			if (!(source is PatternWithPredicateADJ))
			{
				return null;
			}
			PatternWithPredicateADJ patternWithPredicateADJ = (PatternWithPredicateADJ)source;
			if (basePatternADJ.unify(patternWithPredicateADJ.basePatternADJ, rc) == null)
			{
				return null;
			}
			if (predicateADJ.unify(patternWithPredicateADJ.predicateADJ, rc) == null)
			{
				return null;
			}
			return this.pattern;
		}

		public override java.util.Set unifyingBindings(PatternADJ source, optim.RewriteContext rc)
		{
			if (source is PatternWithPredicateADJ)
			{
				PatternWithPredicateADJ sourcePattern = (PatternWithPredicateADJ)source;
				java.util.Set bindings = basePatternADJ.unifyingBindings(sourcePattern.basePatternADJ, rc);
				if (bindings == null)
				{
					return null;
				}
				java.util.Set predicateBindings = predicateADJ.unifyingBindings(sourcePattern.predicateADJ, rc);
				if (predicateBindings == null)
				{
					return null;
				}
				// Predicate bindings are added into the set returned for the base, so the result
				// holds both; a null from either part means no unification.
				bindings.addAll(predicateBindings);
				return bindings;
			}
			return null;
		}

		public override java.util.Set index(java.util.List idfl)
		{
			java.util.HashSet hashSet = new java.util.HashSet();
			java.util.Iterator enumerator = idfl.iterator();
			while (enumerator.hasNext())
			{
				preconditions.IndexDefn source = (preconditions.IndexDefn)enumerator.next();
				// Each index definition is tried in turn; those returning null do not apply and
				// are skipped, and the rest are merged into one set.
				java.util.Set sets = source.unifyIndex(this);
				if (sets != null)
				{
					hashSet.addAll(sets);
				}
			}
			return hashSet;
		}

		internal Pattern basePattern;
		internal PatternADJ basePatternADJ;
		internal Expression predicate;
		internal ExpressionADJ predicateADJ;
	}
}
