/*
 * Supplies string-join processing to a streaming pipeline. The constructor records the adjunct and
 * the expression. Each makeItemFeed call wraps the incoming feed and the context stack in a new
 * StringJoinFeed driven by that stored expression.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("StringJoinAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.StringJoinAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class StringJoinFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(19), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// Each call yields a separate StringJoinFeed, while the expression cfl is shared by
			// every feed this maker produces.
			return new com.weldelia.stream.feed.StringJoinFeed(cfl, input, contextStack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		internal StringJoinFeedMaker(StringJoinAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// Assigned once here; later makeItemFeed calls read cfl as it stands after
			// construction.
			this.cfm = adjunct;
			cfl = expression;
		}
	}
}
