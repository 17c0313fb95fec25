/*
 * Provides the streaming item feed for the empty-text-node remover: the maker keeps the remover's
 * expression and, when asked, builds an EmptyTextNodeRemoverFeed over the caller's feed and
 * context stack.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the item feed used when the empty-text-node remover is evaluated in streaming mode.
    /// </summary>
    internal sealed class EmptyTextNodeRemoverFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
    {
        private readonly EmptyTextNodeRemoverAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        internal EmptyTextNodeRemoverFeedMaker(EmptyTextNodeRemoverAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // A separate EmptyTextNodeRemoverFeed is built on each call from the same stored
            // expression.
            return new com.weldelia.stream.feed.EmptyTextNodeRemoverFeed(this.expression, input, contextStack);
        }
    }
}
