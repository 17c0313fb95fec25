/*
 * Creates the streaming feed for an expression that merges adjacent text nodes. Each makeItemFeed
 * call returns a new AdjacentTextNodeMergerFeed tied to the stored expression, the downstream
 * result feed and the context stack.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	internal sealed class AdjacentTextNodeMergerFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly global::com.weldelia.stream.adjunct.AdjacentTextNodeMergerAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression expression;

		internal AdjacentTextNodeMergerFeedMaker(global::com.weldelia.stream.adjunct.AdjacentTextNodeMergerAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
		{
			// Each call builds a fresh feed, so pipelines made from the same maker share no feed
			// state.
			return new global::com.weldelia.stream.feed.AdjacentTextNodeMergerFeed(this.expression, result, contextStack);
		}
	}
}

#pragma warning restore 1591
