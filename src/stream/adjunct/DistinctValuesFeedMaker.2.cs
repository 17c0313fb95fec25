/*
 * Creates a DistinctValuesFeed over the stored incoming expression whenever this maker is asked
 * for an item feed. The next feed and the context stack are passed through.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class DistinctValuesFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly DistinctValuesAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed nextFeed, global::java.util.Stack contextStack)
		{
			// Each call returns a new feed, so feeds made by the same maker share no instance. The
			// watch manager argument is ignored.
			return new global::com.weldelia.stream.feed.DistinctValuesFeed(this.incomingExpression, nextFeed, contextStack);
		}

		internal DistinctValuesFeedMaker(DistinctValuesAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
