/*
 * Supplies the event feed for a copy instruction evaluated while streaming: the maker keeps the
 * instruction's expression and, when asked, wraps the caller's feed in a new ComplexNodeEventFeed.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the event feed used when a copy instruction is evaluated in streaming mode.
    /// </summary>
    internal sealed class CopyEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker
    {
        private readonly CopyAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        internal CopyEventFeedMaker(CopyAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            // Each call builds a separate feed object from the same stored expression.
            return new com.weldelia.stream.feed.ComplexNodeEventFeed(this.expression, input, contextStack);
        }
    }
}
