/*
 * Makes item feeds for an empty-text-node-remover adjunct; every makeItemFeed call constructs a
 * new EmptyTextNodeRemoverFeed from the stored expression, the next feed and the pipe stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class EmptyTextNodeRemoverItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new EmptyTextNodeRemoverFeed(this.expression, next, pipe);
		}

		internal EmptyTextNodeRemoverItemFeedMaker(EmptyTextNodeRemoverAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
