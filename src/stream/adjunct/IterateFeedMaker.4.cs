/*
 * Supplies the feed for an iterate expression by wrapping the given parent feed and stack in a
 * fresh IterateFeed built around the stored expression.
 */
using net.sf.saxon;
using net.sf.saxon.expr;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class IterateFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly IterateAdjunct outerInstance;
		private readonly Expression exp;

		internal IterateFeedMaker(IterateAdjunct outerInstance, Expression exp)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
		}

		/// <summary>
		/// Returns a new feed on every call; nothing is cached in this maker.
		/// </summary>
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			return new com.weldelia.stream.feed.IterateFeed(exp, parentFeed, stack);
		}
	}
}
