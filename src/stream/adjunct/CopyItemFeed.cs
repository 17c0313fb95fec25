/*
 * Passes every appended item on unchanged, in arrival order, to the result feed that the base
 * ItemFeed was given at construction.
 */
using com.weldelia.stream.feed;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.stream.adjunct
{
	internal sealed class CopyItemFeed : ItemFeed
	{
		private readonly CopyItemFeedMaker maker;

		internal CopyItemFeed(CopyItemFeedMaker maker, Expression expression, Feed result, Stack context)
			: base(expression, result, context)
		{
			this.maker = maker;
		}

		public override void append(Item item)
		{
			this.getResult().append(item);
		}
	}
}
