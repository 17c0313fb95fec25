/*
 * Creates the feed for a sum expression: each call builds a new SumFeed over the given parent feed
 * and stack, tied to the expression stored at construction.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class SumFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly SumAdjunct outerInstance;
		private readonly Expression exp;

		internal SumFeedMaker(SumAdjunct outerInstance, Expression exp)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
		}

		/// <summary>
		/// Each call returns a distinct SumFeed instance.
		/// </summary>
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			return new SumFeed(exp, parentFeed, stack);
		}
	}
}
