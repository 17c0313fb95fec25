/*
 * Creates a FilterExpressionFeed on each makeItemFeed call, passing the expression recorded at
 * construction along with the result feed and context stack the caller provides.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class FilterExpressionItemFeedMaker : ItemFeedMaker
	{
		private readonly Expression expression;

		private readonly FilterExpressionAdjunct adjunct;

		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new FilterExpressionFeed(this.expression, result, context);
		}

		/// <summary>
		/// Records the owning adjunct and expression; neither can change later.
		/// </summary>
		internal FilterExpressionItemFeedMaker(FilterExpressionAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
