/*
 * Builds the item feed for a next-iteration expression. The constructor captures the expression
 * and an integer, construction, and keeps both. Each makeItemFeed call passes them to a new
 * NextIterationFeed, together with the upstream feed and the shared XPath context stack. Compared
 * with the neighbouring makers, the one extra step is threading that integer from construction
 * through to every feed made.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.stream.adjunct
{
	[InnerClass(null, 0)]
	[EnclosingMethod("com.weldelia.stream.adjunct.NextIterationAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[SourceFile("NextIterationAdjunct.java")]
	[Modifiers(Modifiers.Super)]
	internal sealed class NextIterationFeedMaker : ItemFeedMaker
	{
		private readonly NextIterationAdjunct adjunct;

		private readonly Expression nextIteration;

		/// <summary>
		/// This integer goes unchanged into the last argument of every NextIterationFeed, and its
		/// value is not interpreted or checked here.
		/// </summary>
		private readonly int construction;

		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal NextIterationFeedMaker(NextIterationAdjunct adjunct, Expression nextIteration, int construction)
		{
			this.adjunct = adjunct;
			this.nextIteration = nextIteration;
			this.construction = construction;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(20)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
		{
			// The argument order is expression, upstream feed, context stack, then construction,
			// and the new feed is returned directly.
			return new NextIterationFeed(nextIteration, feed, contextStack, construction);
		}
	}
}
