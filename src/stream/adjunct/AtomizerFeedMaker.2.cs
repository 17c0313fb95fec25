/*
 * Creates an AtomizerFeed for a streamed atomization expression, a new feed for each call, writing
 * into the supplied downstream feed.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.trans;
    using java.util;

    internal sealed partial class AtomizerFeedMaker : ItemFeedMaker
    {
        internal AtomizerFeedMaker(AtomizerAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        /// <summary>
        /// Only the expression, downstream feed and context stack are passed on; the watch manager
        /// is unused.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack) => 
            new AtomizerFeed(this.expression, result, contextStack);
    }
}
