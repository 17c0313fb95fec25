/*
 * Turns the stored expression into an event feed: each makeEventFeed call constructs a new
 * ComplexNodeEventFeed over that expression, the supplied result feed and the context stack, the
 * same feed type the copy maker builds.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class DocumentInstrEventFeedMaker : EventFeedMaker
	{
		private readonly Expression expression;

		private readonly DocumentInstrAdjunct adjunct;

		public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new ComplexNodeEventFeed(this.expression, result, context);
		}

		internal DocumentInstrEventFeedMaker(DocumentInstrAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
