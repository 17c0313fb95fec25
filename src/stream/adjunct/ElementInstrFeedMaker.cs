/*
 * Supplies the event feed for an element constructor under streaming: each request creates a
 * ComplexNodeEventFeed from the stored expression, the caller's feed and the context stack.
 */
using System.Collections;

namespace com.weldelia.stream.adjunct
{
    /// <summary>
    /// Creates the event feed used when an element constructor is evaluated in streaming mode.
    /// </summary>
    internal sealed class ElementInstrFeedMaker : com.weldelia.stream.feed.EventFeedMaker
    {
        private readonly ElementInstrAdjunct adjunct;
        private readonly net.sf.saxon.expr.Expression expression;

        /// <summary>
        /// Both values are kept as given; no check is made, so a null expression is passed on to
        /// each feed.
        /// </summary>
        internal ElementInstrFeedMaker(ElementInstrAdjunct adjunct, net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override com.weldelia.stream.feed.Feed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed input, java.util.Stack contextStack)
        {
            return new com.weldelia.stream.feed.ComplexNodeEventFeed(this.expression, input, contextStack);
        }
    }
}
