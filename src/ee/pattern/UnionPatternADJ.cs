/*
 * Simplifies a union of two patterns by optimizing each side through its adjunct and recombining
 * the results.
 */
using net.sf.saxon.expr;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.pattern
{
	public class UnionPatternADJ : VennPatternADJ
	{
		public UnionPatternADJ(Pattern p) : base(p)
		{
		}

		public override Pattern optimizeForName(int fingerprint)
		{
			Pattern pattern = p1ADJ.optimizeForName(fingerprint);
			Pattern pattern2 = p2ADJ.optimizeForName(fingerprint);
			// Null means a side cannot match, so the union reduces to the other side; if both are
			// null the result is null.
			if (pattern == null)
			{
				return pattern2;
			}
			if (pattern2 == null)
			{
				return pattern;
			}
			return copyLocationInfo(new UnionPattern(pattern, pattern2));
		}

		public override Pattern optimizeForType(int type)
		{
			Pattern pattern = p1ADJ.optimizeForType(type);
			Pattern pattern2 = p2ADJ.optimizeForType(type);
			if (pattern == null)
			{
				return pattern2;
			}
			if (pattern2 == null)
			{
				return pattern;
			}
			return copyLocationInfo(new UnionPattern(pattern, pattern2));
		}

		public override Pattern optimizePattern()
		{
			Pattern pattern = p1ADJ.optimizePattern();
			Pattern pattern2 = p2ADJ.optimizePattern();
			// A universal side makes the union match everything, and two boolean sides merge into
			// one OR test; any other mix stays a union of the optimized sides.
			if (pattern is UniversalPattern || pattern2 is UniversalPattern)
			{
				return new UniversalPattern();
			}
			if (pattern is BooleanExpressionPattern && pattern2 is BooleanExpressionPattern)
			{
				return copyLocationInfo(new BooleanExpressionPattern(new OrExpression(((BooleanExpressionPattern)pattern).getExpression(), ((BooleanExpressionPattern)pattern2).getExpression())));
			}
			return copyLocationInfo(new UnionPattern(pattern, pattern2));
		}

		public override java.util.Set index(java.util.List idfl)
		{
			java.util.HashSet hashSet = new java.util.HashSet();
			java.util.Set sets = p1ADJ.index(idfl);
			java.util.Set sets2 = p2ADJ.index(idfl);
			// Index sets from both sides are merged, and a null from either side adds nothing.
			if (sets != null)
			{
				hashSet.addAll(sets);
			}
			if (sets2 != null)
			{
				hashSet.addAll(sets2);
			}
			return hashSet;
		}
	}
}
