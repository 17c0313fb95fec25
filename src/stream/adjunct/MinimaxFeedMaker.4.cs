/*
 * Creates the feed for a minimax expression: each request builds a new MinimaxFeed over the parent
 * feed and stack, using the expression given at construction.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class MinimaxFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly MinimaxAdjunct outerInstance;
		private readonly Expression exp;

		internal MinimaxFeedMaker(MinimaxAdjunct outerInstance, Expression exp)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
		}

		/// <summary>
		/// Each call yields a separate MinimaxFeed; the maker holds no per-feed state.
		/// </summary>
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			return new MinimaxFeed(exp, parentFeed, stack);
		}
	}
}
