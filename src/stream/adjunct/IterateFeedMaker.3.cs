/*
 * Supplies the item feed for the adjunct's iterate expression: each makeItemFeed call builds a new
 * IterateFeed over the stored expression, the upstream feed and the caller's context stack, so one
 * maker can serve many streams.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[SourceFile("IterateAdjunct.java")]
	[InnerClass((string)null, default(Modifiers))]
	[EnclosingMethod("com.weldelia.stream.adjunct.IterateAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class IterateFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[LineNumberTable(90)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// Unlike the item-checker maker, no context is read off the stack here; the whole
			// stack goes to the feed.
			return new global::com.weldelia.stream.feed.IterateFeed(this.iterateExpression, par2, par3);
		}

		[LineNumberTable(88)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IterateFeedMaker(global::com.weldelia.stream.adjunct.IterateAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			// Stores the owning adjunct and the expression; makeItemFeed reads the expression, so
			// it must be set before any feed is made.
			this.iterateAdjunct = par1;
			this.iterateExpression = par2;
		}
	}
}
