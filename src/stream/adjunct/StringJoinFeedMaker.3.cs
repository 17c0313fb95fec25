/*
 * Provides the streaming item feed for the adjunct's string-join expression: makeItemFeed builds a
 * StringJoinFeed from the stored expression, the upstream feed it reads from and the caller's
 * stack of dynamic contexts.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[SourceFile("StringJoinAdjunct.java")]
	[InnerClass((string)null, default(Modifiers))]
	[EnclosingMethod("com.weldelia.stream.adjunct.StringJoinAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class StringJoinFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[LineNumberTable(19)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// No context is taken off the stack here; the whole stack goes to the feed, unlike the
			// item-checker maker, which peeks at it up front.
			return new global::com.weldelia.stream.feed.StringJoinFeed(this.stringJoinExpression, par2, par3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		internal StringJoinFeedMaker(global::com.weldelia.stream.adjunct.StringJoinAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			// The fields are set once at construction; makeItemFeed only reads them.
			this.stringJoinAdjunct = par1;
			this.stringJoinExpression = par2;
		}
	}
}
