/*
 * Base for factories of item feeds. makeEventFeed, the FeedMaker entry point, just delegates to
 * makeItemFeed. Subclasses therefore supply only makeItemFeed, and event and item requests yield
 * the same kind of feed.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.feed
{
	[Implements(new string[]
	{
		"com.weldelia.stream.feed.FeedMaker"
	})]
	public abstract class ItemFeedMaker : java.lang.Object, FeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(12)]
		public ItemFeedMaker()
		{
		}

		[HideFromReflection]
		public abstract Feed makeItemFeed(WatchManager watchManager, Feed out1, Stack stack);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/Feed;")]
		[LineNumberTable(15)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual Feed makeEventFeed(WatchManager watchManager, Feed @out, Stack contextStack)
		{
			// The watch manager, downstream feed and context stack are passed through unchanged.
			return this.makeItemFeed(watchManager, @out, contextStack);
		}
	}
}
