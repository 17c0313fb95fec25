/*
 * Supplies the feed for the adjunct's result-document expression, but as an event feed:
 * makeEventFeed returns a ComplexNodeEventFeed over the stored expression, the upstream feed and
 * the context stack, whereas the other makers in this package return item feeds.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[SourceFile("ResultDocumentAdjunct.java")]
	[InnerClass((string)null, default(Modifiers))]
	[EnclosingMethod("com.weldelia.stream.adjunct.ResultDocumentAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class ResultDocumentFeedMaker : global::com.weldelia.stream.feed.EventFeedMaker
	{
		[LineNumberTable(32)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/EventFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeEventFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// Each call constructs a new feed and leaves the maker unchanged, so the call can be
			// repeated for each stream.
			return new global::com.weldelia.stream.feed.ComplexNodeEventFeed(this.resultDocumentExpression, par2, par3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(30)]
		internal ResultDocumentFeedMaker(global::com.weldelia.stream.adjunct.ResultDocumentAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			// Both fields are assigned here and read by makeEventFeed.
			this.resultDocumentAdjunct = par1;
			this.resultDocumentExpression = par2;
		}
	}
}
