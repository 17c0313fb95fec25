/*
 * Produces event feeds for an element instruction. The constructor records its adjunct and
 * expression, and makeEventFeed returns a new ComplexNodeEventFeed built from that expression plus
 * the feed and context stack supplied by the caller.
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
	internal sealed partial class ElementInstrEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public com.weldelia.stream.feed.EventFeed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
		{
			// The document and copy makers use this same ComplexNodeEventFeed type, so only the
			// expression differs; watchManager is ignored.
			return new com.weldelia.stream.feed.ComplexNodeEventFeed(expression, feed, contextStack);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ElementInstrEventFeedMaker(ElementInstrAdjunct elementInstrAdjunct, net.sf.saxon.expr.Expression expression)
		{
			this.elementInstrAdjunct = elementInstrAdjunct;
			this.expression = expression;
		}
	}
}
