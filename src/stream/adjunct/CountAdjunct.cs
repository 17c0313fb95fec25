/*
 * Supplies the streaming makers for the count aggregate. It gives a CountWatchMaker over a
 * streaming pattern of the first argument, or null when no pattern results, and a CountFeedMaker.
 */
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;

namespace com.weldelia.stream.adjunct
{
   public class CountAdjunct : StreamingAdjunct
   {
	public CountAdjunct()
	{
	}

	public override WatchMaker getWatchMaker(Expression expression, java.util.List reasonsForFailure)
	{
		Expression argument = ((Aggregate)expression).getArguments()[0];
		Pattern pattern = StreamingPatternMaker.makeStreamingPattern(argument, getConfiguration(), reasonsForFailure);
		if (pattern != null)
		{
			return new CountWatchMaker(this, pattern);
		}
		return null;
	}

	public override com.weldelia.stream.feed.FeedMaker getFeedMaker(Expression expr, int arg_2)
	{
		return new CountFeedMaker(this, expr);
	}
   }
}
