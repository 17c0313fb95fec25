/*
 * Builds a CardinalityCheckingFeed from the stored expression each time a feed is requested. The
 * adjunct and expression are set once in the constructor and never change.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class CardinalityCheckerFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly CardinalityCheckerAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression texpr;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
		{
			// A new feed is built on every call, so each caller gets its own instance tied to the
			// given output destination and stack.
			return new global::com.weldelia.stream.feed.CardinalityCheckingFeed(this.texpr, outputDestination, stack);
		}

		internal CardinalityCheckerFeedMaker(CardinalityCheckerAdjunct adjunct, global::net.sf.saxon.expr.Expression texpr)
			: base()
		{
			this.adjunct = adjunct;
			this.texpr = texpr;
		}
	}
}
