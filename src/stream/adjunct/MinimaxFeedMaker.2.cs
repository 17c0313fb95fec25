/*
 * Creates MinimaxFeed item feeds for the operand expression held since construction. Each
 * makeItemFeed call passes that operand, the upstream feed supplying items and the shared stack of
 * XPath contexts to a new MinimaxFeed. That feed is returned to the caller, and the upstream feed
 * is passed by reference.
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
	[EnclosingMethod("com.weldelia.stream.adjunct.MinimaxAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("MinimaxAdjunct.java")]
	[InnerClass(null, 0)]
	internal sealed class MinimaxFeedMaker : ItemFeedMaker
	{
		private readonly MinimaxAdjunct adjunct;

		/// <summary>
		/// This operand expression is passed unchanged to every MinimaxFeed this maker creates, and
		/// the maker never replaces it.
		/// </summary>
		private readonly Expression minimaxOperand;

		[LineNumberTable(17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal MinimaxFeedMaker(MinimaxAdjunct adjunct, Expression minimaxOperand)
		{
			this.adjunct = adjunct;
			this.minimaxOperand = minimaxOperand;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(19)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
		{
			// A new MinimaxFeed is built on each call, so feeds made by separate calls are
			// distinct objects.
			return new MinimaxFeed(minimaxOperand, feed, contextStack);
		}
	}
}
