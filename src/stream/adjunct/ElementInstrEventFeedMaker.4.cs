/*
 * Supplies the event feed for an element instruction. It wraps the stored incoming expression in a
 * ComplexNodeEventFeed that forwards events to the next feed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class ElementInstrEventFeedMaker : global::com.weldelia.stream.feed.EventFeedMaker
	{
		private readonly ElementInstrAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeEventFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed nextFeed, global::java.util.Stack contextStack)
		{
			// The construction is identical to the document and copy makers, so the three differ
			// only in which adjunct type they store. The watch manager is not passed on.
			return new global::com.weldelia.stream.feed.ComplexNodeEventFeed(this.incomingExpression, nextFeed, contextStack);
		}

		internal ElementInstrEventFeedMaker(ElementInstrAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
