/*
 * Supplies the streaming feed for a sum adjunct, returning a fresh SumFeed on each call so the
 * maker holds no state between feeds.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using Expression = net.sf.saxon.expr.Expression;
using SumFeed = com.weldelia.stream.feed.SumFeed;

namespace com.weldelia.stream.adjunct
{
    internal sealed class SumFeedMaker : ItemFeedMaker
    {
        private readonly SumAdjunct adjunct;
        private readonly Expression expression;

        internal SumFeedMaker(SumAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// The watch manager argument is ignored.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new SumFeed(expression, output, context);
        }
    }
}
