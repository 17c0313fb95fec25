/*
 * Provides the streaming item feed for a for-each expression: the maker keeps the expression and,
 * on each request, creates a ForEachFeed over the caller's feed and context stack.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the item feed used when a for-each expression is evaluated in streaming mode.
    /// </summary>
    internal sealed class ForEachFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly ForEachAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        internal ForEachFeedMaker(ForEachAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // Each call creates a separate ForEachFeed from the stored expression.
            return new com.weldelia.stream.feed.ForEachFeed(this.expression, input, contextStack);
        }
    }
}
