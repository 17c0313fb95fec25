/*
 * Item feed for a copy-of adjunct that forwards every appended item, as is, to the result from its
 * base class.
 */
using com.weldelia.stream.feed;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class CopyOfItemFeed : ItemFeed
	{
		internal CopyOfItemFeed(CopyOfItemFeedMaker feedMaker, Expression expression, Feed next, Stack pipe) : base(expression, next, pipe)
		{
			this.feedMaker = feedMaker;
		}

		public override void append(Item item)
		{
			base.getResult().append(item);
		}
	}
}
