/*
 * Turns a type-checking expression into a streaming item feed. makeItemFeed asks the checker for
 * its mapping function under the innermost dynamic context, wraps the upstream feed in an
 * ItemMappingFeed for the same expression, and installs the function before returning the feed.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[SourceFile("ItemCheckerAdjunct.java")]
	[InnerClass((string)null, default(Modifiers))]
	[EnclosingMethod("com.weldelia.stream.adjunct.ItemCheckerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class ItemCheckerFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[LineNumberTable(new byte[] { 159, 162, 124, 110, 103 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// peek reads the top context without popping it, so the caller's stack is left as it
			// was; an empty stack throws, as does the cast when the stored expression is not an
			// ItemChecker.
			global::net.sf.saxon.expr.ItemMappingFunction itemMappingFunction = ((global::net.sf.saxon.expr.ItemChecker)this.checkerExpression).getMappingFunction((global::net.sf.saxon.expr.XPathContext)par3.peek());
			global::com.weldelia.stream.feed.ItemMappingFeed itemMappingFeed = new global::com.weldelia.stream.feed.ItemMappingFeed(this.checkerExpression, par2, par3);
			// The function is installed before the return, so callers never receive the feed
			// without it.
			itemMappingFeed.setItemMappingFunction(itemMappingFunction);
			return itemMappingFeed;
		}

		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ItemCheckerFeedMaker(global::com.weldelia.stream.adjunct.ItemCheckerAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			this.itemCheckerAdjunct = par1;
			this.checkerExpression = par2;
		}
	}
}
