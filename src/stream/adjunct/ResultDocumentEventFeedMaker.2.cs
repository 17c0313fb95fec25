/*
 * Supplies the streaming feed for a result-document body. Unlike its item-feed siblings, it
 * derives from EventFeedMaker and overrides makeEventFeed. Each call returns a new
 * ComplexNodeEventFeed built from the body expression captured at construction, the upstream feed
 * and the shared context stack.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.stream.adjunct
{
	[EnclosingMethod("com.weldelia.stream.adjunct.ResultDocumentAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[SourceFile("ResultDocumentAdjunct.java")]
	[Modifiers(Modifiers.Super)]
	[InnerClass(null, 0)]
	internal sealed class ResultDocumentEventFeedMaker : EventFeedMaker
	{
		private readonly ResultDocumentAdjunct adjunct;

		/// <summary>
		/// This body expression is the only one the maker passes on, and every ComplexNodeEventFeed
		/// it creates receives the same body.
		/// </summary>
		private readonly Expression body;

		[LineNumberTable(30)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ResultDocumentEventFeedMaker(ResultDocumentAdjunct adjunct, Expression body)
		{
			this.adjunct = adjunct;
			this.body = body;
		}

		[LineNumberTable(32)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/EventFeed;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeEventFeed(WatchManager watchManager, Feed feed, Stack contextStack)
		{
			// No setting specific to result documents is applied here, so the body is streamed
			// through a general ComplexNodeEventFeed object.
			return new ComplexNodeEventFeed(body, feed, contextStack);
		}
	}
}
