/*
 * Creates a fresh CopyItemFeed on each makeItemFeed call, handing it this maker along with the
 * expression stored at construction and the caller's result feed and context stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class CopyItemFeedMaker : ItemFeedMaker
	{
		private readonly Expression expression;

		private readonly CopyOfAdjunct adjunct;

		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new CopyItemFeed(this, this.expression, result, context);
		}

		internal CopyItemFeedMaker(CopyOfAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
