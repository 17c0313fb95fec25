/*
 * Produces a CountFeed for the stored incoming expression, connected to the next feed and the
 * context stack that the caller supplies.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class CountFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly CountAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed nextFeed, global::java.util.Stack contextStack)
		{
			// Each call builds a fresh CountFeed, so no feed instance is shared between calls. The
			// watch manager is not used.
			return new global::com.weldelia.stream.feed.CountFeed(this.incomingExpression, nextFeed, contextStack);
		}

		internal CountFeedMaker(CountAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
