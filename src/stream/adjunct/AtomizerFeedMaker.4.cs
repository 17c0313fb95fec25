/*
 * Creates the streaming feed that atomizes items for an atomizer expression. Each makeItemFeed
 * call returns a new AtomizerFeed built from the stored expression, the downstream result feed and
 * the context stack.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	internal sealed class AtomizerFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly global::com.weldelia.stream.adjunct.AtomizerAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression expression;

		internal AtomizerFeedMaker(global::com.weldelia.stream.adjunct.AtomizerAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
		{
			return new global::com.weldelia.stream.feed.AtomizerFeed(this.expression, result, contextStack);
		}
	}
}

#pragma warning restore 1591
