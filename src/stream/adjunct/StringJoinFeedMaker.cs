/*
 * Supplies the streaming feed for a string-join adjunct: each makeItemFeed call returns a new
 * StringJoinFeed built from the stored expression, the output feed and the context stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using Expression = net.sf.saxon.expr.Expression;
using StringJoinFeed = com.weldelia.stream.feed.StringJoinFeed;

namespace com.weldelia.stream.adjunct
{
    internal sealed class StringJoinFeedMaker : ItemFeedMaker
    {
        private readonly StringJoinAdjunct adjunct;
        private readonly Expression expression;

        internal StringJoinFeedMaker(StringJoinAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// The watch manager is not used here.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new StringJoinFeed(expression, output, context);
        }
    }
}
