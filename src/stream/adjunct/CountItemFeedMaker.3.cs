/*
 * Makes item feeds for a count adjunct: each call returns a new CountFeed over the stored
 * expression, wired to the given next feed and pipe stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class CountItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new CountFeed(this.expression, next, pipe);
		}

		internal CountItemFeedMaker(CountAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
