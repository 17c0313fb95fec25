/*
 * Creates the streaming feed for an apply-templates instruction. makeItemFeed wraps the stored
 * expression, the downstream result feed and the context stack in a new ApplyTemplatesFeed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	internal sealed class ApplyTemplatesFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly global::com.weldelia.stream.adjunct.ApplyTemplatesAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression expression;

		internal ApplyTemplatesFeedMaker(global::com.weldelia.stream.adjunct.ApplyTemplatesAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
		{
			// The cast needs the stored expression to be an ApplyTemplates instruction. Any other
			// expression type fails with an InvalidCastException here, when the feed is built, not
			// when the maker is constructed.
			return new global::com.weldelia.stream.feed.ApplyTemplatesFeed((global::net.sf.saxon.expr.instruct.ApplyTemplates)this.expression, result, contextStack);
		}
	}
}

#pragma warning restore 1591
