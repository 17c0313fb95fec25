/*
 * Makes item feeds for a for-each adjunct; each makeItemFeed call yields a new ForEachFeed from
 * the stored expression, the given next feed and the pipe stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class ForEachItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new ForEachFeed(this.expression, next, pipe);
		}

		internal ForEachItemFeedMaker(ForEachAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
