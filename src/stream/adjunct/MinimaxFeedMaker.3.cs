/*
 * Supplies the streaming item feed for the adjunct's minimax expression: makeItemFeed wraps the
 * upstream feed in a new MinimaxFeed bound to the stored expression and the caller's context
 * stack. The constructor fills the two fields that this call relies on, so a maker is ready as
 * soon as it is built.
 */
using System.Runtime.CompilerServices;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[InnerClass((string)null, default(Modifiers))]
	[SourceFile("MinimaxAdjunct.java")]
	[EnclosingMethod("com.weldelia.stream.adjunct.MinimaxAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class MinimaxFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[LineNumberTable(19)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// Each call returns a new MinimaxFeed, and the maker keeps nothing from earlier calls.
			return new global::com.weldelia.stream.feed.MinimaxFeed(this.minimaxExpression, par2, par3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		internal MinimaxFeedMaker(global::com.weldelia.stream.adjunct.MinimaxAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			this.minimaxAdjunct = par1;
			this.minimaxExpression = par2;
		}
	}
}
