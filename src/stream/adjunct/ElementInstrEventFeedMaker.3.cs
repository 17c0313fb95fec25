/*
 * Makes event feeds for an element-instruction adjunct, building on every call a separate
 * ComplexNodeEventFeed from the stored expression, the next feed and the pipe.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class ElementInstrEventFeedMaker : EventFeedMaker
	{
		public EventFeed makeEventFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new ComplexNodeEventFeed(this.expression, next, pipe);
		}

		internal ElementInstrEventFeedMaker(ElementInstrAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
