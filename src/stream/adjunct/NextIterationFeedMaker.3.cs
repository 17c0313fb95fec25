/*
 * Builds NextIterationFeed instances for the adjunct's expression, carrying along an iteration
 * level fixed when the maker is created. makeItemFeed forwards that level unchanged to every feed
 * it makes.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.stream.adjunct
{
	[Modifiers(Modifiers.Super)]
	[InnerClass((string)null, default(Modifiers))]
	[SourceFile("NextIterationAdjunct.java")]
	[EnclosingMethod("com.weldelia.stream.adjunct.NextIterationAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class NextIterationFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		[LineNumberTable(20)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager par1, global::com.weldelia.stream.feed.Feed par2, global::java.util.Stack par3)
		{
			// Example: a maker built with level 2 gives each feed it returns that same 2,
			// alongside the expression, the upstream feed and the context stack.
			return new global::com.weldelia.stream.feed.NextIterationFeed(this.nextIterationExpression, par2, par3, this.iterationLevel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal NextIterationFeedMaker(global::com.weldelia.stream.adjunct.NextIterationAdjunct par1, global::net.sf.saxon.expr.Expression par2, int par3)
		{
			this.nextIterationAdjunct = par1;
			this.nextIterationExpression = par2;
			// Stored as given, with no range check, so a zero or negative level reaches the feed
			// as it is.
			this.iterationLevel = par3;
		}
	}
}
