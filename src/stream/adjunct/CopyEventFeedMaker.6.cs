/*
 * Supplies the event feed for a copy by wrapping the stored incoming expression in a
 * ComplexNodeEventFeed that forwards to the next feed. The watch manager argument is not passed
 * on.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class CopyEventFeedMaker : global::com.weldelia.stream.feed.EventFeedMaker
	{
		private readonly CopyAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeEventFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed nextFeed, global::java.util.Stack contextStack)
		{
			// This is the same feed type the document and element makers build. A new instance per
			// call keeps each feed bound to its own next feed and context stack.
			return new global::com.weldelia.stream.feed.ComplexNodeEventFeed(this.incomingExpression, nextFeed, contextStack);
		}

		internal CopyEventFeedMaker(CopyAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
