/*
 * Factory for FirstItemFeed. Unlike the other makers here, it takes a FirstItemExpression, and
 * each makeItemFeed call returns a new FirstItemFeed holding this maker, that expression, and the
 * caller's feed and context stack.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class FirstItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// The FirstItemExpression goes where the feed's constructor expects an Expression, and
			// the watch manager is ignored.
			return new FirstItemFeed(this, firstItemExpression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal FirstItemFeedMaker(FirstItemExpressionAdjunct firstItemExpressionAdjunct, net.sf.saxon.expr.FirstItemExpression firstItemExpression)
		{
			this.firstItemExpressionAdjunct = firstItemExpressionAdjunct;
			this.firstItemExpression = firstItemExpression;
		}
	}
}
