/*
 * Builds NextIterationFeed objects over incoming feeds. Unlike its sibling makers, it stores an
 * int passed in at construction alongside the adjunct and the expression. That int is handed
 * unchanged to every feed it makes, so all feeds from one maker share the same value.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("NextIterationAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.NextIterationAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class NextIterationFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(20), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// cex goes through as given, with no range check here. Any meaning or limit on its
			// value is left to NextIterationFeed.
			return new com.weldelia.stream.feed.NextIterationFeed(cew, input, contextStack, cex);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal NextIterationFeedMaker(NextIterationAdjunct adjunct, net.sf.saxon.expr.Expression expression, int argument)
			: base()
		{
			
			this.cey = adjunct;
			cew = expression;
			// The int is fixed for the maker's lifetime; a different value needs a new maker.
			cex = argument;
		}
	}
}
