/*
 * Supplies the streaming pipeline with an averaging feed. The maker keeps the adjunct and
 * expression from its constructor, and every makeItemFeed call wraps the given feed and context
 * stack in a new AvgFeed for that expression.
 */
namespace com.weldelia.stream.adjunct
{
	using Feed			= com.weldelia.stream.feed.Feed;
	using AvgFeed		= com.weldelia.stream.feed.AvgFeed;
	using ItemFeed		= com.weldelia.stream.feed.ItemFeed;
	using ItemFeedMaker	= com.weldelia.stream.feed.ItemFeedMaker;
	using WatchManager	= com.weldelia.stream.watch.WatchManager;
	using Expression	= net.sf.saxon.expr.Expression;
	using XPathException= net.sf.saxon.trans.XPathException;


    internal sealed class AverageFeedMaker : ItemFeedMaker
    {
        private AverageAdjunct	adjunct;
        private Expression		expression;

        internal AverageFeedMaker(AverageAdjunct parent, Expression expr)
            : base()
        {
            adjunct					= parent;
            expression				= expr;
        }
        
        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override Feed makeItemFeed(WatchManager wm, Feed feed, java.util.Stack contextStack)
        {
            // A new feed is built on every call, and the watch manager argument plays no part in
            // it.
            ItemFeed	itemFeed	= new AvgFeed(expression, feed, contextStack);
            return itemFeed;
        }
    }

}
