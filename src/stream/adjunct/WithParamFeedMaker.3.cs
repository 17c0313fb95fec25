/*
 * Produces a WithParamFeed for the adjunct's with-param expression: makeItemFeed passes on the
 * stored expression, the feed it will draw from and the stack of dynamic contexts, with no setup
 * beyond construction.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[SourceFile("WithParamAdjunct.java")]
	[InnerClass((string)null, default(Modifiers))]
	[EnclosingMethod("com.weldelia.stream.adjunct.WithParamAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class WithParamFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(20)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// A new feed is made per call and the maker's fields are only read, so the same maker
			// can be asked again for another stream.
			return new global::com.weldelia.stream.feed.WithParamFeed(this.withParamExpression, par2, par3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal WithParamFeedMaker(global::com.weldelia.stream.adjunct.WithParamAdjunct par1, global::net.sf.saxon.expr.Expression par2)
		{
			// Both fields are set once here and only read afterward.
			this.withParamAdjunct = par1;
			this.withParamExpression = par2;
		}
	}
}
