/*
 * Supplies the streaming makers for copy-of. It gives a watch maker built from a streaming pattern
 * of the select expression, or null when no pattern can be made, and always a CopyOfFeedMaker.
 */
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.pattern;

namespace com.weldelia.stream.adjunct
{
   public class CopyOfAdjunct : StreamingAdjunct
   {
	public CopyOfAdjunct()
	{
	}

	public override WatchMaker getWatchMaker(Expression expression, java.util.List reasonsForFailure)
	{
		Expression selectExpression = ((CopyOf)expression).getSelectExpression();
		Pattern pattern = StreamingPatternMaker.makeStreamingPattern(selectExpression, getConfiguration(), reasonsForFailure);
		if (pattern != null)
		{
			return new CopyOfWatchMaker(this, pattern);
		}
		return null;
	}

	public override com.weldelia.stream.feed.FeedMaker getFeedMaker(Expression expression, int arg_2)
	{
		return new CopyOfFeedMaker(this, expression);
	}
   }
}
