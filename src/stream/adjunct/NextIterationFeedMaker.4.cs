/*
 * Produces the feed for a next-iteration expression, carrying an integer tail fixed at
 * construction into every NextIterationFeed it creates alongside the parent feed and stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class NextIterationFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly NextIterationAdjunct outerInstance;
		private readonly Expression exp;
		/// <summary>
		/// Set once in the constructor and handed unchanged to each feed built by makeItemFeed; its
		/// meaning is left to NextIterationFeed.
		/// </summary>
		private readonly int tail;

		internal NextIterationFeedMaker(NextIterationAdjunct outerInstance, Expression exp, int tail)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
			this.tail = tail;
		}

		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			return new NextIterationFeed(exp, parentFeed, stack, tail);
		}
	}
}
