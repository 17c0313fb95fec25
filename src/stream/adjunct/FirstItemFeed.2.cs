/*
 * Forwards to the result feed only the first item appended since construction or the last close,
 * dropping every later one.
 */
using com.weldelia.stream.feed;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.stream.adjunct
{
	internal sealed class FirstItemFeed : ItemFeed
	{
		private readonly FirstItemFeedMaker maker;

		private int position;

		internal FirstItemFeed(FirstItemFeedMaker maker, Expression expression, Feed result, Stack context)
			: base(expression, result, context)
		{
			this.maker = maker;
			this.position = 0;
		}

		public override void append(Item item)
		{
			// Reads then bumps the counter: the first call sees 0 and forwards; the second sees 1
			// and drops its item.
			int count = this.position;
			this.position = count + 1;
			if (count == 0)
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
