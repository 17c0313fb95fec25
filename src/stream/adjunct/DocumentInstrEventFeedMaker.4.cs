/*
 * Supplies the event feed for a document instruction. It wraps the stored incoming expression in a
 * ComplexNodeEventFeed that forwards events to the next feed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class DocumentInstrEventFeedMaker : global::com.weldelia.stream.feed.EventFeedMaker
	{
		private readonly DocumentInstrAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeEventFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed nextFeed, global::java.util.Stack contextStack)
		{
			// This builds the same feed type as the copy and element makers. A new one is made per
			// call, bound to the given next feed and context stack.
			return new global::com.weldelia.stream.feed.ComplexNodeEventFeed(this.incomingExpression, nextFeed, contextStack);
		}

		internal DocumentInstrEventFeedMaker(DocumentInstrAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
