/*
 * Supplies the streaming feed for a next-iteration adjunct. It passes an iteration level, fixed at
 * construction, into every NextIterationFeed it creates, along with the expression, output feed
 * and context stack.
 */
using java.util;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
    internal sealed class NextIterationFeedMaker : ItemFeedMaker
    {
        private readonly NextIterationAdjunct adjunct;
        private readonly Expression expression;
        /// <summary>
        /// Set once per maker and passed unchanged to each feed.
        /// </summary>
        private readonly int iterationLevel;

        internal NextIterationFeedMaker(NextIterationAdjunct adjunct, Expression expression, int iterationLevel)
        {
            this.adjunct = adjunct;
            this.expression = expression;
            this.iterationLevel = iterationLevel;
        }

        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new NextIterationFeed(expression, output, context, iterationLevel);
        }
    }
}
