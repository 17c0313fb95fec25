/*
 * Factory for CountFeed instances. The count adjunct supplies an expression at construction, and
 * each makeItemFeed call hands that expression, with the caller's feed and context stack, to a new
 * CountFeed.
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
	internal sealed partial class CountItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// Each call constructs a new CountFeed, and the watch manager argument is not used.
			return new com.weldelia.stream.feed.CountFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CountItemFeedMaker(CountAdjunct countAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.countAdjunct = countAdjunct;
			this.expression = expression;
		}
	}
}
