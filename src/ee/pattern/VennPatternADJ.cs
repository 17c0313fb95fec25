/*
 * Base for two-sided pattern adjuncts: caches the left and right patterns and their adjuncts for
 * subclasses to combine.
 */
using net.sf.saxon.pattern;

namespace com.weldelia.ee.pattern
{
	public abstract class VennPatternADJ : PatternADJ
	{
		public VennPatternADJ(Pattern p) : base(p)
		{
			VennPattern venn = (VennPattern)p;
			p1 = venn.getLHS();
			p2 = venn.getRHS();
			p1ADJ = Adjunct.getPatternAdjunct(p1);
			p2ADJ = Adjunct.getPatternAdjunct(p2);
		}

		protected internal Pattern p1;
		protected internal Pattern p2;
		internal PatternADJ p1ADJ;
		internal PatternADJ p2ADJ;
	}
}
