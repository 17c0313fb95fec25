/*
 * Factory that the copy-of adjunct constructs with an expression. Each makeItemFeed call creates a
 * new CopyOfItemFeed that receives this maker, the stored expression, and the caller's feed and
 * context stack.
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
	internal sealed partial class CopyOfItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// Passing this lets the feed hold a link back to its maker; the watch manager is not
			// used.
			return new CopyOfItemFeed(this, expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CopyOfItemFeedMaker(CopyOfAdjunct copyOfAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.copyOfAdjunct = copyOfAdjunct;
			this.expression = expression;
		}
	}
}
