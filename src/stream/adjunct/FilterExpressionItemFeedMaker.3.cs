/*
 * Makes item feeds for a filter-expression adjunct: each call returns a new FilterExpressionFeed
 * over the stored expression, linked to the supplied next feed and pipe.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class FilterExpressionItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new FilterExpressionFeed(this.expression, next, pipe);
		}

		internal FilterExpressionItemFeedMaker(FilterExpressionAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
