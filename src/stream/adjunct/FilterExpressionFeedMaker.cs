/*
 * Provides the streaming item feed for a filter expression: the maker holds the filter's
 * expression and wraps the caller's feed in a new FilterExpressionFeed, sharing the caller's
 * context stack.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the item feed used when a filter expression is evaluated in streaming mode.
    /// </summary>
    internal sealed class FilterExpressionFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly FilterExpressionAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        /// <summary>
        /// Arguments are stored unchecked; a null expression is passed on to each feed.
        /// </summary>
        internal FilterExpressionFeedMaker(FilterExpressionAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // Each call gives a separate feed.
            return new com.weldelia.stream.feed.FilterExpressionFeed(this.expression, input, contextStack);
        }
    }
}
