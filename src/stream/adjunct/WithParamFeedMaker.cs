/*
 * Supplies the streaming feed for a with-param adjunct, wrapping the stored expression, output
 * feed and context stack in a new WithParamFeed each time makeItemFeed is called.
 */
using java.util;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
    internal sealed class WithParamFeedMaker : ItemFeedMaker
    {
        private readonly WithParamAdjunct adjunct;
        private readonly Expression expression;

        internal WithParamFeedMaker(WithParamAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// The watch manager plays no part.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            return new WithParamFeed(expression, output, context);
        }
    }
}
