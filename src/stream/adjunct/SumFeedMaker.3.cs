/*
 * Creates a SumFeed for the adjunct's sum expression each time makeItemFeed is called, tying
 * together the expression held since construction, the upstream feed and the caller's context
 * stack.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[SourceFile("SumAdjunct.java")]
	[InnerClass((string)null, default(Modifiers))]
	[EnclosingMethod("com.weldelia.stream.adjunct.SumAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class SumFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[LineNumberTable(20)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// The maker holds no state beyond its two fields, so repeated calls each yield a new
			// feed over the same expression.
			return new global::com.weldelia.stream.feed.SumFeed(this.sumExpression, par2, par3);
		}

		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal SumFeedMaker(global::com.weldelia.stream.adjunct.SumAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			// Null arguments are stored as given; nothing here checks them.
			this.sumAdjunct = par1;
			this.sumExpression = par2;
		}
	}
}
