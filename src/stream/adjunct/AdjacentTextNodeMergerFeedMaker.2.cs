/*
 * Builds the streaming feed for a text-node-merging expression; each makeItemFeed call returns a
 * new AdjacentTextNodeMergerFeed that writes into the supplied downstream feed.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.trans;

    internal sealed partial class AdjacentTextNodeMergerFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// The watch manager is ignored; the feed receives only the stored expression, the
        /// downstream result and the context stack.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, java.util.Stack contextStack) => 
            new AdjacentTextNodeMergerFeed(this.expression, result, contextStack);

        internal AdjacentTextNodeMergerFeedMaker(AdjacentTextNodeMergerAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
