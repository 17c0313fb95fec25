/*
 * Supplies iterate processing to a streaming pipeline. The constructor records the adjunct and the
 * expression. Each makeItemFeed call then builds an IterateFeed from that stored expression, the
 * incoming feed and the context stack.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("IterateAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.IterateAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class IterateFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), LineNumberTable(90)]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// A new IterateFeed is made on every call. The context stack is handed over whole
			// rather than peeked here, unlike the item-checker maker.
			return new com.weldelia.stream.feed.IterateFeed(cee, input, contextStack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(88)]
		internal IterateFeedMaker(IterateAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// cee must be set here, because makeItemFeed reads it on every later call without
			// checking it.
			this.cef = adjunct;
			cee = expression;
		}
	}
}
