/*
 * Creates the streaming item feed for a sum over an operand expression. The operand is stored when
 * the maker is built. Every makeItemFeed call wraps the upstream feed in a new SumFeed that
 * receives the operand and the shared XPath context stack. The maker holds no per-call state of
 * its own.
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
	[Modifiers(Modifiers.Super)]
	[SourceFile("SumAdjunct.java")]
	[InnerClass(null, 0)]
	[EnclosingMethod("com.weldelia.stream.adjunct.SumAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed class SumFeedMaker : ItemFeedMaker
	{
		private readonly SumAdjunct adjunct;

		/// <summary>
		/// The operand is handed unchanged to every SumFeed, so feeds made by one maker all work on
		/// the same expression.
		/// </summary>
		private readonly Expression operand;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal SumFeedMaker(SumAdjunct adjunct, Expression operand)
		{
			this.adjunct = adjunct;
			this.operand = operand;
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
			// Only the operand, upstream feed and context stack reach SumFeed, and a new object is
			// returned on each call.
			return new SumFeed(operand, feed, contextStack);
		}
	}
}
