/*
 * Supplies a DistinctValuesFeed on each makeItemFeed call, built from the expression given at
 * construction together with the result feed and context stack passed in; every call yields a
 * separate feed instance.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class DistinctValuesItemFeedMaker : ItemFeedMaker
	{
		private readonly Expression expression;

		private readonly DistinctValuesAdjunct adjunct;

		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new DistinctValuesFeed(this.expression, result, context);
		}

		internal DistinctValuesItemFeedMaker(DistinctValuesAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
