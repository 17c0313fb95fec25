/*
 * Creates a new ComplexNodeEventFeed for the copy expression on each makeEventFeed call, binding
 * the stored expression to the given result feed and context stack, so separate calls give
 * separate feeds.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class CopyEventFeedMaker : EventFeedMaker
	{
		private readonly Expression expression;

		private readonly CopyAdjunct adjunct;

		public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new ComplexNodeEventFeed(this.expression, result, context);
		}

		internal CopyEventFeedMaker(CopyAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
