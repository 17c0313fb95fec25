/*
 * Builds an EmptyTextNodeRemoverFeed per makeItemFeed call from the stored expression and the
 * caller's result feed and context stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class EmptyTextNodeRemoverItemFeedMaker : ItemFeedMaker
	{
		private readonly Expression expression;

		private readonly EmptyTextNodeRemoverAdjunct adjunct;

		/// <summary>
		/// No feed is cached: each call constructs another instance.
		/// </summary>
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new EmptyTextNodeRemoverFeed(this.expression, result, context);
		}

		internal EmptyTextNodeRemoverItemFeedMaker(EmptyTextNodeRemoverAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
