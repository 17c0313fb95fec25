/*
 * Supplies the streaming item feed for the iterate expression captured at construction. Each
 * makeItemFeed call wraps the upstream feed in a new IterateFeed, passing that expression and the
 * shared XPath context stack. The maker only reads its readonly fields, so repeated calls build
 * independent feed objects from the same expression.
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
	[SourceFile("IterateAdjunct.java")]
	[Modifiers(Modifiers.Super)]
	[EnclosingMethod("com.weldelia.stream.adjunct.IterateAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed class IterateFeedMaker : ItemFeedMaker
	{
		private readonly IterateAdjunct adjunct;

		/// <summary>
		/// This expression is handed unchanged to every IterateFeed the maker builds.
		/// </summary>
		private readonly Expression iterate;

		[LineNumberTable(88)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IterateFeedMaker(IterateAdjunct adjunct, Expression iterate)
		{
			this.adjunct = adjunct;
			this.iterate = iterate;
		}

		[LineNumberTable(90)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed feed, Stack contextStack)
		{
			// A separate IterateFeed object is created on every call rather than reused, and it
			// shares the caller's context stack.
			return new IterateFeed(iterate, feed, contextStack);
		}
	}
}
