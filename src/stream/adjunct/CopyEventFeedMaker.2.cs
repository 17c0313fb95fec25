/*
 * Builds event feeds for a copy expression. The constructor records the owning adjunct and the
 * expression. Each makeEventFeed call wraps that stored expression, together with the caller's
 * feed and context stack, in a new ComplexNodeEventFeed.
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
	internal sealed partial class CopyEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.EventFeed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// A fresh feed is returned on every call, and the watch manager argument is not passed
			// on.
			return new com.weldelia.stream.feed.ComplexNodeEventFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CopyEventFeedMaker(CopyAdjunct copyAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.copyAdjunct = copyAdjunct;
			this.expression = expression;
		}
	}
}
