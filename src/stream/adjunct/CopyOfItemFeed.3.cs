/*
 * An item feed that passes every incoming item unchanged to its result feed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class CopyOfItemFeed : global::com.weldelia.stream.feed.ItemFeed
	{
		private readonly CopyOfFeedMaker maker;

		internal CopyOfItemFeed(CopyOfFeedMaker maker, global::net.sf.saxon.expr.Expression texpr, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
			: base(texpr, outputDestination, stack)
		{
			this.maker = maker;
		}

		public override void append(global::net.sf.saxon.om.Item i)
		{
			// Items go through one at a time in arrival order, with no filtering, conversion or
			// buffering.
			this.getResult().append(i);
		}
	}
}
