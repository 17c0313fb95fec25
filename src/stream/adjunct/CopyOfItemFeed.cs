/*
 * Item feed created by CopyOfItemFeedMaker that hands each item it receives straight to the result
 * obtained from its base class, with no filtering or counting.
 */
using System.Runtime.CompilerServices;
using System.Collections;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class CopyOfItemFeed : com.weldelia.stream.feed.ItemFeed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CopyOfItemFeed(CopyOfItemFeedMaker maker, net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
			: base(expression, feed, contextStack)
		{
			// Keeps a link to the maker that created this feed; the expression, feed and context
			// stack go to the base constructor.
			this.maker = maker;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void append(net.sf.saxon.om.Item item)
		{
			// Every appended item is forwarded unchanged, so the result gets items in the order
			// and number they arrive.
			getResult().append(item);
		}
	}
}
