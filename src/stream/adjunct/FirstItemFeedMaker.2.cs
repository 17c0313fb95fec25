/*
 * Produces a FirstItemFeed per makeItemFeed call; unlike the sibling makers it stores a
 * FirstItemExpression rather than a plain Expression, and passes itself so the feed holds a
 * reference to this maker.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class FirstItemFeedMaker : ItemFeedMaker
	{
		private readonly FirstItemExpression expression;

		private readonly FirstItemExpressionAdjunct adjunct;

		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new FirstItemFeed(this, this.expression, result, context);
		}

		internal FirstItemFeedMaker(FirstItemExpressionAdjunct adjunct, FirstItemExpression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
