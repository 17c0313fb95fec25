/*
 * Supplies the streaming feed for an iterate adjunct, creating a new IterateFeed over the stored
 * expression, output feed and context stack on each call.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
    internal sealed class IterateFeedMaker : ItemFeedMaker
    {
        private readonly IterateAdjunct adjunct;
        private readonly Expression expression;

        internal IterateFeedMaker(IterateAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// Each call yields an independent feed, and watchManager is unused.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new IterateFeed(expression, output, context);
        }
    }
}
