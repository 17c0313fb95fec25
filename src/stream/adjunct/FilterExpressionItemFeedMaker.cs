/*
 * Creates FilterExpressionFeed instances for a filter-expression adjunct. On each makeItemFeed
 * call, the expression given to the constructor is combined with the caller's feed and context
 * stack.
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
	internal sealed partial class FilterExpressionItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// Returns a new feed on each call, built only from the stored expression and the two
			// forwarded arguments; watchManager is unused.
			return new com.weldelia.stream.feed.FilterExpressionFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal FilterExpressionItemFeedMaker(FilterExpressionAdjunct filterExpressionAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.filterExpressionAdjunct = filterExpressionAdjunct;
			this.expression = expression;
		}
	}
}
