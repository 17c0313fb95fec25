/*
 * Provides the streaming item feed for distinct-values(): the maker holds the function call's
 * expression and, on each request, creates a DistinctValuesFeed over the caller's feed and context
 * stack.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the item feed used when distinct-values() is evaluated in streaming mode.
    /// </summary>
    internal sealed class DistinctValuesFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly DistinctValuesAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        /// <summary>
        /// Arguments are stored without checks, so a null expression reaches every feed made later.
        /// </summary>
        internal DistinctValuesFeedMaker(DistinctValuesAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // Each call yields its own feed object.
            return new com.weldelia.stream.feed.DistinctValuesFeed(this.expression, input, contextStack);
        }
    }
}
