/*
 * Creates event feeds for a copy adjunct: each call builds a fresh ComplexNodeEventFeed from the
 * stored expression, the given next feed and the pipe stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class CopyEventFeedMaker : EventFeedMaker
	{
		public EventFeed makeEventFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new ComplexNodeEventFeed(this.expression, next, pipe);
		}

		internal CopyEventFeedMaker(CopyAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
