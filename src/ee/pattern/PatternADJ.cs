/*
 * Base adjunct that wraps a pattern and supplies do-nothing defaults for optimisation, axis
 * application, unification and export. Subclasses override only what they can improve. The static
 * entry points look up the adjunct for a pattern through getPatternAdjunct and dispatch to it.
 * getPreconditions collects every precondition whose definition unifies with this adjunct.
 */
namespace com.weldelia.ee.pattern
{
	using global::com.weldelia.ee.optim;
	using global::com.weldelia.ee.pattern.preconditions;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.parser;
	using global::net.sf.saxon.pattern;
	using global::net.sf.saxon.trace;
	using global::net.sf.saxon.trans;
	using global::System;
	public class PatternADJ:global::com.weldelia.ee.pattern.Adjunct
	{
		// Class initialisation hook that compiled callers invoke before the first use of the class.
		internal static void __clinit()
		{
		}

		/// <summary>
		/// The wrapped pattern. The defaults return it unchanged, and copyLocationInfo uses it as
		/// the location source.
		/// </summary>
		public global::net.sf.saxon.pattern.Pattern pattern;

		public PatternADJ(global::net.sf.saxon.pattern.Pattern p)
		{
			this.pattern = p;
		}

		/// <summary>
		/// Each definition in the optimisation's list is tried against this adjunct and null
		/// results are dropped. Because a hash set holds the results, equal preconditions are kept
		/// once.
		/// </summary>
		public virtual global::java.util.Set getPreconditions(global::com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
		{
			var preconditionSet = new global::java.util.HashSet();
			var preconditionList = patternOptimization.preconditionDefnList;
			var preconditionListIterator = preconditionList.iterator();
			while (preconditionListIterator.hasNext())
			{
                var preconditionDef = (PreconditionDefn)preconditionListIterator.next();
                var precondition = preconditionDef.unify(this);
                if(!(precondition == null))
                {
                	preconditionSet.add(precondition);
                }
			}
			return preconditionSet;
		}

		public virtual global::net.sf.saxon.pattern.Pattern evaluateAgainstBoolean(global::net.sf.saxon.expr.Expression e, global::com.weldelia.ee.pattern.PatternOptimizationEE patternOptimizationEE)
		{
			return this.pattern;
		}

		/// <summary>
		/// The defaults return the pattern rather than null, so an adjunct without an override
		/// never rules a pattern out.
		/// </summary>
		public virtual global::net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			return this.pattern;
		}

		public virtual global::net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			return this.pattern;
		}

		public virtual global::net.sf.saxon.pattern.Pattern optimizePattern()
		{
			return this.pattern;
		}

		public virtual global::net.sf.saxon.expr.parser.RetainedStaticContext getRetainedStaticContext()
		{
			return this.pattern.getRetainedStaticContext();
		}

		public virtual global::net.sf.saxon.pattern.Pattern applyAxis(byte axis)
		{
			return this.pattern;
		}

		/// <summary>
		/// Returns p itself so that callers can wrap a new pattern and stamp its location in a
		/// single expression.
		/// </summary>
		public virtual global::net.sf.saxon.pattern.Pattern copyLocationInfo(global::net.sf.saxon.pattern.Pattern p)
		{
			ExpressionTool.copyLocationInfo(this.pattern, p);
			return p;
		}

		public static global::net.sf.saxon.pattern.Pattern optimizePattern(global::net.sf.saxon.pattern.Pattern p)
		{
			var adjunct = getPatternAdjunct(p);
			return adjunct.optimizePattern();
		}

		public static global::java.util.Set getPatternPreconditions(global::com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization, global::net.sf.saxon.pattern.Pattern p)
		{
			var adjunct = getPatternAdjunct(p);
			return adjunct.getPreconditions(patternOptimization);
		}

		/// <summary>
		/// Null by default means no unification. Subclasses that support it return a pattern, and a
		/// binding set from unifyingBindings.
		/// </summary>
		public virtual global::net.sf.saxon.pattern.Pattern unify(global::com.weldelia.ee.pattern.PatternADJ source, global::com.weldelia.ee.optim.RewriteContext rc)
		{
			return null;
		}

		public virtual global::java.util.Set unifyingBindings(global::com.weldelia.ee.pattern.PatternADJ source, global::com.weldelia.ee.optim.RewriteContext rc)
		{
			return null;
		}

		/// <summary>
		/// Export defers to the wrapped pattern, so optimisations leave the exported form
		/// untouched.
		/// </summary>
		public virtual void export(global::net.sf.saxon.trace.ExpressionPresenter @out)
		{
			this.pattern.export(@out);
		}
	}
}
