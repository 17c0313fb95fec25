/*
 * Makes event feeds for a document instruction. Like the copy and element makers, it wraps its
 * stored expression and the caller's feed and context stack in a new ComplexNodeEventFeed on every
 * makeEventFeed call.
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
	internal sealed partial class DocumentInstrEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.EventFeed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// The watch manager argument is not used; only the expression from the constructor
			// reaches the feed.
			return new com.weldelia.stream.feed.ComplexNodeEventFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DocumentInstrEventFeedMaker(DocumentInstrAdjunct documentInstrAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.documentInstrAdjunct = documentInstrAdjunct;
			this.expression = expression;
		}
	}
}
