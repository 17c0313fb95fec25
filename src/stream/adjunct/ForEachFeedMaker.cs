/*
 * Supplies the streaming feed for a for-each adjunct: each makeItemFeed call wraps the stored
 * expression, the downstream output feed and the context stack in a new ForEachFeed.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;
using ForEachFeed = com.weldelia.stream.feed.ForEachFeed;

namespace com.weldelia.stream.adjunct
{
    internal sealed class ForEachFeedMaker : ItemFeedMaker
    {
        private readonly ForEachAdjunct adjunct;
        private readonly Expression expression;

        internal ForEachFeedMaker(ForEachAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// The watch manager argument is ignored.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new ForEachFeed(expression, output, context);
        }
    }
}
