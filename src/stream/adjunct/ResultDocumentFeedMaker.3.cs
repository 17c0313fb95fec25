/*
 * Produces an event feed rather than an item feed for a result-document expression. The
 * constructor stores the adjunct and the expression. Each makeEventFeed call wraps the incoming
 * feed in a ComplexNodeEventFeed built from the stored expression and the context stack.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("ResultDocumentAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.ResultDocumentAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class ResultDocumentFeedMaker : com.weldelia.stream.feed.EventFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(32), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/EventFeed;")]
		public override com.weldelia.stream.feed.Feed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// The override here is makeEventFeed, not makeItemFeed, because the class derives from
			// EventFeedMaker. A new ComplexNodeEventFeed is created on every call.
			return new com.weldelia.stream.feed.ComplexNodeEventFeed(cfc, input, contextStack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(30)]
		internal ResultDocumentFeedMaker(ResultDocumentAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// cfc must be set here, since makeEventFeed reads it later without checking it.
			this.cfd = adjunct;
			cfc = expression;
		}
	}
}
