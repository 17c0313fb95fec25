/*
 * Makes item feeds for a distinct-values adjunct; each makeItemFeed call returns a fresh
 * DistinctValuesFeed built from the stored expression, the next feed and the pipe.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class DistinctValuesItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new DistinctValuesFeed(this.expression, next, pipe);
		}

		internal DistinctValuesItemFeedMaker(DistinctValuesAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
