/*
 * Produces an EmptyTextNodeRemoverFeed for the stored incoming expression. Each feed writes to the
 * output destination and uses the context stack given by the caller.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class EmptyTextNodeRemoverFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly EmptyTextNodeRemoverAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
		{
			// A new feed is created on every call, so each output destination gets its own
			// instance. The watch manager argument is not forwarded.
			return new global::com.weldelia.stream.feed.EmptyTextNodeRemoverFeed(this.incomingExpression, outputDestination, stack);
		}

		internal EmptyTextNodeRemoverFeedMaker(EmptyTextNodeRemoverAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
