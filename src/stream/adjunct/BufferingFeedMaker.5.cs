/*
 * Factory that places a BufferingFeed in a streamed pipeline. Each makeItemFeed call joins the
 * expression captured at construction with the caller's downstream feed and context stack. The new
 * feed receives items and forwards its results downstream.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), EnclosingMethodAttribute("com.weldelia.stream.adjunct.StreamingAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), SourceFile("StreamingAdjunct.java"), InnerClass(null, default(Modifiers))]
	internal sealed class BufferingFeedMaker : ItemFeedMaker
	{
		[LineNumberTable(101), MethodImpl(MethodImplOptions.NoInlining)]
		internal BufferingFeedMaker(StreamingAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		[LineNumberTable(103), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// A separate BufferingFeed per call means buffered items never mix between
			// evaluations.
			return new BufferingFeed(this.expression, downstream, stack);
		}
		
		private StreamingAdjunct adjunct;
		
		private Expression expression;
	}
}
