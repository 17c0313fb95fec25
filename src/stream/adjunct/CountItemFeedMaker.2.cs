/*
 * Creates a CountFeed per makeItemFeed call over the expression captured at construction and the
 * result feed and context stack passed in.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class CountItemFeedMaker : ItemFeedMaker
	{
		private readonly Expression expression;

		private readonly CountAdjunct adjunct;

		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new CountFeed(this.expression, result, context);
		}

		/// <summary>
		/// Stores both arguments in read-only fields, so they cannot change after construction.
		/// </summary>
		internal CountItemFeedMaker(CountAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
