/*
 * Creates an AvgFeed for a streamed average expression, one new feed per call, writing into the
 * supplied downstream feed.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.trans;
    using java.util;

    internal sealed partial class AverageFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// The watch manager is unused; the expression, result and context stack go to the feed
        /// unchanged.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack) => 
            new AvgFeed(this.expression, result, contextStack);

        internal AverageFeedMaker(AverageAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
