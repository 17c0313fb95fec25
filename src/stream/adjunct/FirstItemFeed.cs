/*
 * Item feed that passes only the first appended item to the result. The position field counts
 * appends, and close resets it to zero so a later run starts counting again.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class FirstItemFeed : com.weldelia.stream.feed.ItemFeed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal FirstItemFeed(FirstItemFeedMaker maker, net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed feed, java.util.Stack contextStack)
			: base(expression, feed, contextStack)
		{
			this.maker = maker;
			position = 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void append(net.sf.saxon.om.Item item)
		{
			// The post-increment compares the old value, so only the call that sees 0 forwards its
			// item. For example, items a, b and c leave position at 3, and only a is appended.
			if (position++ == 0)
			{
				getResult().append(item);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			base.close();
			position = 0;
		}
	}
}
