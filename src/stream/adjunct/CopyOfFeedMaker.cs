/*
 * Creates CopyOfItemFeed instances, giving each one the maker itself, the stored incoming
 * expression, the output destination and the context stack. The fields are set once in the
 * constructor.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class CopyOfFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly CopyOfAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression incomingExpression;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
		{
			// The maker passes itself in addition to the expression. The watch manager parameter
			// is not forwarded to the feed.
			return new global::com.weldelia.stream.adjunct.CopyOfItemFeed(this, this.incomingExpression, outputDestination, stack);
		}

		internal CopyOfFeedMaker(CopyOfAdjunct adjunct, global::net.sf.saxon.expr.Expression incomingExpression)
			: base()
		{
			this.adjunct = adjunct;
			this.incomingExpression = incomingExpression;
		}
	}
}
