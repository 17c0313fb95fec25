/*
 * Builds ForEachFeed instances. The for-each adjunct supplies an expression at construction, and
 * on each call makeItemFeed wraps that expression with the caller's feed and context stack in a
 * new feed.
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
	internal sealed partial class ForEachItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// The watch manager argument is not forwarded to the feed.
			return new com.weldelia.stream.feed.ForEachFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ForEachItemFeedMaker(ForEachAdjunct forEachAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.forEachAdjunct = forEachAdjunct;
			this.expression = expression;
		}
	}
}
