/*
 * Optimises an intersection of two patterns by optimising each side through its own adjunct and
 * then recombining them. The p1ADJ and p2ADJ adjuncts come from the base class.
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.pattern;
	using global::System;
	public class IntersectPatternADJ:global::com.weldelia.ee.pattern.VennPatternADJ
	{
		public IntersectPatternADJ(global::net.sf.saxon.pattern.Pattern p) : base(p)
		{
		}

		/// <summary>
		/// A null side makes the result null, as nothing can then match; the intersection is rebuilt only
		/// when both sides survive.
		/// </summary>
		public override global::net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			var optimized1 = this.p1ADJ.optimizeForName(fingerprint);
			var optimized2 = this.p2ADJ.optimizeForName(fingerprint);
			return optimized1 == null || optimized2 == null ? null : this.copyLocationInfo(new IntersectPattern(optimized1, optimized2));
		}

		/// <summary>
		/// Same rule as the name case: both sides must survive the type check.
		/// </summary>
		public override global::net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			var optimized1 = this.p1ADJ.optimizeForType(type);
			var optimized2 = this.p2ADJ.optimizeForType(type);
			return optimized1 == null || optimized2 == null ? null : this.copyLocationInfo(new IntersectPattern(optimized1, optimized2));
		}

		public override global::net.sf.saxon.pattern.Pattern optimizePattern()
		{
			var optimizedArg1 = this.p1ADJ.optimizePattern();
			var optimizedArg2 = this.p2ADJ.optimizePattern();
			//optimize away universal pattern that is intersected
            if (optimizedArg1 is UniversalPattern)
            {
                return optimizedArg2;
            }
            else if (optimizedArg2 is UniversalPattern)
            {
                return optimizedArg1;
            }
            else if( (optimizedArg1 is BooleanExpressionPattern) && (optimizedArg2 is BooleanExpressionPattern) ) {
                BooleanExpressionPattern booleanExpressionPattern0 = (BooleanExpressionPattern)optimizedArg1;

                BooleanExpressionPattern booleanExpressionPattern1 = (BooleanExpressionPattern)optimizedArg2;
                return new BooleanExpressionPattern(new AndExpression(booleanExpressionPattern0.getExpression(), booleanExpressionPattern1.getExpression()));
            } else {
                // Mixed kinds stay an intersection of the two optimised sides.
                return new IntersectPattern(optimizedArg1, optimizedArg2);
            }
		}
	}
}
