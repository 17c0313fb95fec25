/*
 * Supplies minimum/maximum processing to a streaming pipeline. The constructor keeps the adjunct
 * and the expression. makeItemFeed then pairs the stored expression with each incoming feed and
 * the context stack in a new MinimaxFeed.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("MinimaxAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.MinimaxAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class MinimaxFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(19), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// Only ceu, the expression, is passed on; cev is not involved in building the feed.
			return new com.weldelia.stream.feed.MinimaxFeed(ceu, input, contextStack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		internal MinimaxFeedMaker(MinimaxAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// The assignments take place once at construction, and every later makeItemFeed call
			// reuses the same ceu.
			this.cev = adjunct;
			ceu = expression;
		}
	}
}
