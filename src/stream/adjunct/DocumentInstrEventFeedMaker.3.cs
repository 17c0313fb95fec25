/*
 * Makes event feeds for a document-instruction adjunct; like the element and copy makers, it
 * returns a new ComplexNodeEventFeed over its stored expression on each call.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class DocumentInstrEventFeedMaker : EventFeedMaker
	{
		public EventFeed makeEventFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new ComplexNodeEventFeed(this.expression, next, pipe);
		}

		internal DocumentInstrEventFeedMaker(DocumentInstrAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
