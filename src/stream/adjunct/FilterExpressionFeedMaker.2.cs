/*
 * Creates a FilterExpressionFeed over the stored incoming expression whenever this maker is asked
 * for an item feed. The output destination and the context stack are passed through.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class FilterExpressionFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly FilterExpressionAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
		{
			// Each call yields a separate feed bound to the given destination and stack. The watch
			// manager is not passed on, and the stored adjunct is not used here.
			return new global::com.weldelia.stream.feed.FilterExpressionFeed(this.incomingExpression, outputDestination, stack);
		}

		internal FilterExpressionFeedMaker(FilterExpressionAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
