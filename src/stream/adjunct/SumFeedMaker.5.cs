/*
 * Supplies sum processing to a streaming pipeline. The constructor records the adjunct and the
 * expression. Each makeItemFeed call pairs that stored expression with the incoming feed and the
 * context stack in a new SumFeed.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("SumAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.SumAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class SumFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(20), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// A new SumFeed is made on every call. The context stack object is passed as given,
			// not copied or peeked here.
			return new com.weldelia.stream.feed.SumFeed(cfn, input, contextStack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal SumFeedMaker(SumAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// Only cfn is read by makeItemFeed; cfo is stored alongside it and not used in
			// building the feed.
			this.cfo = adjunct;
			cfn = expression;
		}
	}
}
