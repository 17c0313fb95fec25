/*
 * Supplies the streaming pipeline with a buffering feed. The maker keeps the adjunct and
 * expression from its constructor, and every makeItemFeed call wraps the given feed and context
 * stack in a new BufferingFeed for that expression.
 */
namespace com.weldelia.stream.adjunct
{
	using Feed				= com.weldelia.stream.feed.Feed;
	using BufferingFeed		= com.weldelia.stream.feed.BufferingFeed;
	using ItemFeed			= com.weldelia.stream.feed.ItemFeed;
	using ItemFeedMaker		= com.weldelia.stream.feed.ItemFeedMaker;
	using WatchManager		= com.weldelia.stream.watch.WatchManager;
	using Expression		= net.sf.saxon.expr.Expression;
	using XPathException	= net.sf.saxon.trans.XPathException;


    internal sealed class BufferingFeedMaker : ItemFeedMaker
    {
        private StreamingAdjunct	adjunct;
        private Expression			expression;

        internal BufferingFeedMaker(StreamingAdjunct parent, Expression expr)
            : base()
        {
            adjunct					= parent;
            expression				= expr;
        }

        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override Feed makeItemFeed(WatchManager wm, Feed feed, java.util.Stack contextStack)
        {
            // A separate feed is created on every call, and the watch manager argument is not used
            // to build it.
            ItemFeed	itemFeed	= new BufferingFeed(expression, feed, contextStack);
            return itemFeed;
        }
    }

}
