/*
 * Creates a new ForEachFeed for the stored expression each time makeItemFeed runs, wiring it to
 * the caller's result feed and context stack; the constructor only records its two arguments.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class ForEachItemFeedMaker : ItemFeedMaker
	{
		private readonly Expression expression;

		private readonly ForEachAdjunct adjunct;

		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new ForEachFeed(this.expression, result, context);
		}

		internal ForEachItemFeedMaker(ForEachAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
