/*
 * Creates DistinctValuesFeed instances. The constructor keeps the adjunct and expression, and
 * makeItemFeed combines that expression with the caller's feed and context stack in a new feed.
 */
using System.Runtime.CompilerServices;
using System.Collections;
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
	internal sealed partial class DistinctValuesItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// A new DistinctValuesFeed is built on each call rather than reused, and watchManager
			// plays no part here.
			return new com.weldelia.stream.feed.DistinctValuesFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DistinctValuesItemFeedMaker(DistinctValuesAdjunct distinctValuesAdjunct, net.sf.saxon.expr.Expression expression)
		{
			// The adjunct reference is stored alongside the expression, and only the expression is
			// later passed to the feed.
			this.distinctValuesAdjunct = distinctValuesAdjunct;
			this.expression = expression;
		}
	}
}
