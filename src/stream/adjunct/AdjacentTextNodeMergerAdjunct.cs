using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;

namespace com.weldelia.stream.adjunct
{
	/// <summary>
	/// Streaming adjunct that merges adjacent text nodes.
	/// </summary>
	/// <remarks>
	/// Streaming adjunct that merges adjacent text nodes.
	/// Note that this adjunct is used in two very
	/// different situations: in the first case a call on xsl:value-of generates a Text instruction whose body
	/// is an AdjacentTextNodeMerger representing the construction of a single text node from the string value
	/// of the select expression. In the second case, the AdjacentTextNodeMerger is encountered in another
	/// context, and the implied merging action is invisible in the source but is needed because the
	/// underlying expression may return two text nodes.
	/// </remarks>
	public class AdjacentTextNodeMergerAdjunct : StreamingAdjunct
	{
		public AdjacentTextNodeMergerAdjunct()
		{
		}

		public override WatchMaker getWatchMaker(Expression expression, List reasonsForFailure
			)
		{
			AdjacentTextNodeMerger atnm = (AdjacentTextNodeMerger)expression;
			// A merger that does not consume the stream needs no watch, and null signals this.
			if (!ExpressionInverter.consumesStream(atnm))
			{
				return null;
			}
			Expression operand = atnm.getBaseExpression();
			// The watch is driven by a pattern built from the operand. If no streaming pattern can
			// be made, null is returned; reasonsForFailure is handed to the pattern maker.
			Pattern sm = StreamingPatternMaker.makeStreamingPattern(operand, getConfiguration
				(), reasonsForFailure);
			if (sm != null)
			{
				return new PatternWatchMaker(this, sm);
			}
			return null;
		}

		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			// Only operand 0 has a feed maker. Any other argument yields null.
			if (arg != 0)
			{
				return null;
			}
			return new AdjacentTextNodeMergerFeedMaker(this, expression);
		}
	}
}
