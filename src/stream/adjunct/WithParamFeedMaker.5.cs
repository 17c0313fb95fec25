/*
 * Supplies with-param processing to a streaming pipeline. The constructor keeps the adjunct and
 * the expression. Each makeItemFeed call builds a new WithParamFeed over the incoming feed, using
 * the stored expression and the context stack.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("WithParamAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.WithParamAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class WithParamFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(20), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// cfp is the expression recorded at construction. The context stack goes through
			// whole, so the feed sees the caller's own stack object.
			return new com.weldelia.stream.feed.WithParamFeed(cfp, input, contextStack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal WithParamFeedMaker(WithParamAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// Both fields are assigned once here; makeItemFeed relies on cfp being set before it
			// is first called.
			this.cfq = adjunct;
			cfp = expression;
		}
	}
}
