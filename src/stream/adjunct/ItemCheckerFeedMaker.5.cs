/*
 * Sets up streaming for an ItemChecker expression by wrapping an incoming feed in an
 * ItemMappingFeed. The constructor keeps the adjunct and the expression. Each makeItemFeed call
 * then asks that expression for a mapping function bound to the current dynamic context and
 * attaches the function to a new feed over the input.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


#pragma warning disable 1718
namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super), SourceFile("ItemCheckerAdjunct.java"), EnclosingMethod("com.weldelia.stream.adjunct.ItemCheckerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	sealed internal partial class ItemCheckerFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 162, 124, 110,
			103
		}), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/" +
			"util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
		{
			// The top of contextStack is only peeked, not popped, so the caller's stack is left
			// unchanged. cdy must hold an ItemChecker, or this cast throws.
			net.sf.saxon.expr.ItemMappingFunction itemMappingFunction = ((net.sf.saxon.expr.ItemChecker) cdy).getMappingFunction((net.sf.saxon.expr.XPathContext) contextStack.peek());
			com.weldelia.stream.feed.ItemMappingFeed itemMappingFeed = new com.weldelia.stream.feed.ItemMappingFeed(cdy, input, contextStack);
			// The function is set after construction but before the feed is returned, so callers
			// only ever receive a feed that has its mapping function.
			itemMappingFeed.setItemMappingFunction(itemMappingFunction);
			return itemMappingFeed;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal ItemCheckerFeedMaker(ItemCheckerAdjunct adjunct, net.sf.saxon.expr.Expression expression)
			: base()
		{
			
			// Both fields are assigned once here and only read afterwards; cdy is the value that
			// makeItemFeed casts and maps with.
			this.cdz = adjunct;
			cdy = expression;
		}
	}
}
