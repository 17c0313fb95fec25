/*
 * Builds CopyOfItemFeed instances for a copy-of adjunct, passing itself as the maker so each feed
 * can refer back to it, along with the stored expression.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class CopyOfItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new CopyOfItemFeed(this, this.expression, next, pipe);
		}

		internal CopyOfItemFeedMaker(CopyOfAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
