/*
 * Provides the streaming item feed for count(): the maker keeps the expression it was built with
 * and, on each request, wraps the caller's feed in a new CountFeed given that expression and the
 * context stack.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the item feed used when count() is evaluated in streaming mode.
    /// </summary>
    internal sealed class CountFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly CountAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        internal CountFeedMaker(CountAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // A separate CountFeed is made per call.
            return new com.weldelia.stream.feed.CountFeed(this.expression, input, contextStack);
        }
    }
}
