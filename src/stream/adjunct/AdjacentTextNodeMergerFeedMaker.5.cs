/*
 * Supplies the streaming pipeline with a feed for the adjacent-text-node merging expression. The
 * maker keeps the adjunct and expression given to its constructor, and each makeItemFeed call
 * wraps the incoming feed in a new AdjacentTextNodeMergerFeed.
 */
namespace com.weldelia.stream.adjunct
{
	using Feed					= com.weldelia.stream.feed.Feed;
	using AdjacentTextNodeMergerFeed	= com.weldelia.stream.feed.AdjacentTextNodeMergerFeed;
	using ItemFeed				= com.weldelia.stream.feed.ItemFeed;
	using ItemFeedMaker			= com.weldelia.stream.feed.ItemFeedMaker;
	using WatchManager			= com.weldelia.stream.watch.WatchManager;
	using Expression			= net.sf.saxon.expr.Expression;
	using XPathException		= net.sf.saxon.trans.XPathException;


    internal sealed class AdjacentTextNodeMergerFeedMaker : ItemFeedMaker
    {
        private AdjacentTextNodeMergerAdjunct	adjunct;
        private Expression						expression;

        internal AdjacentTextNodeMergerFeedMaker(AdjacentTextNodeMergerAdjunct parent, Expression expr)
            : base()
        {
            adjunct					= parent;
            expression				= expr;
        }
         
        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override Feed makeItemFeed(WatchManager wm, Feed feed, java.util.Stack contextStack)
        {
            // Each call builds a new feed around the given downstream feed and context stack, and
            // the watch manager is not used to build it.
            ItemFeed	itemFeed	= new AdjacentTextNodeMergerFeed(expression, feed, contextStack);
            return itemFeed;
        }
    }

}
