/*
 * Factory for streamed cardinality checks. Each makeItemFeed call builds a CardinalityCheckingFeed
 * from the expression captured at construction, the caller's downstream feed and the caller's
 * context stack. The check therefore runs on items as they stream past.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), InnerClass(null, default(Modifiers)), EnclosingMethodAttribute("com.weldelia.stream.adjunct.CardinalityCheckerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), SourceFile("CardinalityCheckerAdjunct.java")]
	internal sealed class CardinalityCheckerFeedMaker : ItemFeedMaker
	{
		[LineNumberTable(18), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// A fresh feed per call gives each evaluation its own item count for the cardinality
			// check.
			return new CardinalityCheckingFeed(this.expression, downstream, stack);
		}
		
		[LineNumberTable(16), MethodImpl(MethodImplOptions.NoInlining)]
		internal CardinalityCheckerFeedMaker(CardinalityCheckerAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		private CardinalityCheckerAdjunct adjunct;
		
		private Expression expression;
	}
}
