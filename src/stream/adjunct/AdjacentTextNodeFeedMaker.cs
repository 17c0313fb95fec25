/*
 * Factory for a streamed expression that merges adjacent text nodes. The constructor captures the
 * expression. Each makeItemFeed call then wires a new AdjacentTextNodeMergerFeed from that
 * expression, the caller's downstream feed and the caller's context stack, so the merging happens
 * before items reach downstream.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), EnclosingMethodAttribute("com.weldelia.stream.adjunct.AdjacentTextNodeMergerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers)), SourceFile("AdjacentTextNodeMergerAdjunct.java")]
	internal sealed class AdjacentTextNodeFeedMaker : ItemFeedMaker
	{
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(51), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// A new feed is returned on every call, so separate evaluations share no merge state
			// through this maker.
			return new AdjacentTextNodeMergerFeed(this.expression, downstream, stack);
		}
		
		[LineNumberTable(49), MethodImpl(MethodImplOptions.NoInlining)]
		internal AdjacentTextNodeFeedMaker(AdjacentTextNodeMergerAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		private AdjacentTextNodeMergerAdjunct adjunct;
		
		private Expression expression;
	}
}
