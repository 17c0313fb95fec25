/*
 * Produces the item feed for a string-join expression. The body expression is fixed when the maker
 * is constructed. Each makeItemFeed call combines it with the upstream feed and the context stack
 * into a new StringJoinFeed, which is returned as the feed that receives the upstream items.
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
	[InnerClass(null, 0)]
	[EnclosingMethod("com.weldelia.stream.adjunct.StringJoinAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("StringJoinAdjunct.java")]
	internal sealed class StringJoinFeedMaker : ItemFeedMaker
	{
		private readonly StringJoinAdjunct adjunct;

		/// <summary>
		/// The expression captured here goes to every StringJoinFeed the maker creates and is never
		/// reassigned.
		/// </summary>
		private readonly Expression body;

		[LineNumberTable(17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StringJoinFeedMaker(StringJoinAdjunct adjunct, Expression body)
		{
			this.adjunct = adjunct;
			this.body = body;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		[LineNumberTable(19)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
		{
			// Building a fresh StringJoinFeed per call keeps state held by one feed object apart
			// from the feeds returned by other calls.
			return new StringJoinFeed(body, feed, contextStack);
		}
	}
}
