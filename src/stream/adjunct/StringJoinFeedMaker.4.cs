/*
 * Creates the feed for a string-join expression by wrapping the parent feed and stack in a new
 * StringJoinFeed for the stored expression.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class StringJoinFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly StringJoinAdjunct outerInstance;
		private readonly Expression exp;

		internal StringJoinFeedMaker(StringJoinAdjunct outerInstance, Expression exp)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
		}

		/// <summary>
		/// Every call builds its own StringJoinFeed; the maker keeps only the expression and the
		/// adjunct.
		/// </summary>
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			return new StringJoinFeed(exp, parentFeed, stack);
		}
	}
}
