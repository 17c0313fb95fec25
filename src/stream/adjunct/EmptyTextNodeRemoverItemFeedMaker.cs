/*
 * Supplies EmptyTextNodeRemoverFeed instances. Built with an adjunct and an expression, the maker
 * answers each makeItemFeed call with a new feed over that expression and the given feed and
 * context stack.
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
	internal sealed partial class EmptyTextNodeRemoverItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.ItemFeed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// The maker changes no state of its own here: each call creates a new feed and leaves
			// the watch manager unused.
			return new com.weldelia.stream.feed.EmptyTextNodeRemoverFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal EmptyTextNodeRemoverItemFeedMaker(EmptyTextNodeRemoverAdjunct emptyTextNodeRemoverAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.emptyTextNodeRemoverAdjunct = emptyTextNodeRemoverAdjunct;
			this.expression = expression;
		}
	}
}
