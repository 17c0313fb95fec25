/*
 * Supplies the event-based streaming feed for a result-document adjunct. Unlike the item feed
 * makers, it overrides makeEventFeed and returns a ComplexNodeEventFeed.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;
using EventFeedMaker = com.weldelia.stream.feed.EventFeedMaker;

namespace com.weldelia.stream.adjunct
{
    internal sealed class ResultDocumentEventFeedMaker : EventFeedMaker
    {
        private readonly ResultDocumentAdjunct adjunct;
        private readonly Expression expression;

        internal ResultDocumentEventFeedMaker(ResultDocumentAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// A new feed is made on each call, and the watch manager is unused.
        /// </summary>
        public override Feed makeEventFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new ComplexNodeEventFeed(expression, output, context);
        }
    }
}
