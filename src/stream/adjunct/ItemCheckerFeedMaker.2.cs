/*
 * Turns a checking expression into a streaming item feed that runs each upstream item through the
 * checker's mapping function. The maker holds the expression from construction. On each
 * makeItemFeed call it reads the dynamic context from the top of the shared context stack and gets
 * a mapping function bound to that context. It then wraps the upstream feed in a new
 * ItemMappingFeed and installs that function before returning the feed.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.trans;

namespace com.weldelia.stream.adjunct
{
	[InnerClass(null, 0)]
	[EnclosingMethod("com.weldelia.stream.adjunct.ItemCheckerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("ItemCheckerAdjunct.java")]
	internal sealed class ItemCheckerFeedMaker : ItemFeedMaker
	{
		private readonly ItemCheckerAdjunct adjunct;

		private readonly Expression check;

		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ItemCheckerFeedMaker(ItemCheckerAdjunct adjunct, Expression check)
		{
			this.adjunct = adjunct;
			this.check = check;
		}

		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		[LineNumberTable(new byte[] { 159, 162, 124, 110, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
		{
			// The cast requires check to be an ItemChecker, and peek throws EmptyStackException if
			// the context stack is empty, so a context must have been pushed first.
			ItemMappingFunction mappingFunction = ((ItemChecker)check).getMappingFunction((XPathContext)contextStack.peek());
			ItemMappingFeed itemMappingFeed = new ItemMappingFeed(check, feed, contextStack);
			// The function is set before the feed is returned, so the caller never sees the feed
			// without its mapping function.
			itemMappingFeed.setItemMappingFunction(mappingFunction);
			return itemMappingFeed;
		}
	}
}
