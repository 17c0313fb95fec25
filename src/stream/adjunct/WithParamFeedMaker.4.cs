/*
 * Supplies the feed for a with-param expression: makeItemFeed wraps the given parent feed and
 * stack in a new WithParamFeed built around the stored expression.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class WithParamFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly WithParamAdjunct outerInstance;
		private readonly Expression exp;

		internal WithParamFeedMaker(WithParamAdjunct outerInstance, Expression exp)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
		}

		/// <summary>
		/// A new feed is made on each call.
		/// </summary>
		public override Feed makeItemFeed(WatchManager watchManager, Feed parentFeed, Stack stack)
		{
			return new com.weldelia.stream.feed.WithParamFeed(exp, parentFeed, stack);
		}
	}
}
