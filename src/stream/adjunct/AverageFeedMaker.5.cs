/*
 * Factory for streaming an average computation. Each makeItemFeed call builds a new AvgFeed from
 * the expression captured at construction, the caller's downstream feed and the caller's context
 * stack.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), SourceFile("AverageAdjunct.java"), EnclosingMethodAttribute("com.weldelia.stream.adjunct.AverageAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	internal sealed class AverageFeedMaker : ItemFeedMaker
	{
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(20), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// A new AvgFeed is created for every call, so running totals from one evaluation never
			// carry into another.
			return new AvgFeed(this.expression, downstream, stack);
		}
		
		[LineNumberTable(18), MethodImpl(MethodImplOptions.NoInlining)]
		internal AverageFeedMaker(AverageAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		private AverageAdjunct adjunct;
		
		private Expression expression;
	}
}
