/*
 * Item feed that forwards only the first item appended since construction or since the last close.
 */
using com.weldelia.stream.feed;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.stream.adjunct
{
	internal sealed partial class FirstItemFeed : ItemFeed
	{
		internal FirstItemFeed(FirstItemFeedMaker feedMaker, Expression expression, Feed next, Stack pipe) : base(expression, next, pipe)
		{
			this.feedMaker = feedMaker;
			this.position = 0;
		}

		public override void append(Item item)
		{
			int previous = this.position;
			this.position = previous + 1;
			// Only the call that saw position 0 appends; the second call sees 1 and is dropped.
			if (previous == 0)
			{
				this.getResult().append(item);
			}
		}

		public override void close()
		{
			base.close();
			this.position = 0;
		}
	}
}
