/*
 * Makes FirstItemFeed instances for a first-item adjunct, handing each one this maker and the
 * stored FirstItemExpression; unlike its siblings, it keeps a typed FirstItemExpression field.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class FirstItemFeedMaker : ItemFeedMaker
	{
		public ItemFeed makeItemFeed(WatchManager proxy, Feed next, Stack pipe)
		{
			return new FirstItemFeed(this, this.firstItemExpression, next, pipe);
		}

		internal FirstItemFeedMaker(FirstItemExpressionAdjunct adjunct, FirstItemExpression firstItemExpression)
		{
			this.adjunct = adjunct;
			this.firstItemExpression = firstItemExpression;
		}
	}
}
