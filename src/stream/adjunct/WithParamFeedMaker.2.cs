/*
 * Supplies the item feed for a with-param body expression. The body is captured at construction.
 * Each makeItemFeed call returns a new WithParamFeed that joins the body to the upstream feed and
 * to the context stack shared with the caller. The maker stores no other data and keeps nothing
 * between calls.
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
	[SourceFile("WithParamAdjunct.java")]
	[InnerClass(null, 0)]
	[EnclosingMethod("com.weldelia.stream.adjunct.WithParamAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	internal sealed class WithParamFeedMaker : ItemFeedMaker
	{
		private readonly WithParamAdjunct adjunct;

		/// <summary>
		/// Every WithParamFeed this maker builds receives this same body expression.
		/// </summary>
		private readonly Expression body;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		internal WithParamFeedMaker(WithParamAdjunct adjunct, Expression body)
		{
			this.adjunct = adjunct;
			this.body = body;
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
			// The feed is constructed and returned in one step, with no mapping function or extra
			// setting applied as in the item checker maker.
			return new WithParamFeed(body, feed, contextStack);
		}
	}
}
