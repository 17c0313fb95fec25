using com.weldelia.stream.watch;

namespace com.weldelia.stream.feed
{
    /// <summary>
    /// Holder for special code to be used at places in a streamable template where naive interpretation is insufficient
    /// </summary>
    public abstract class EventFeedMaker : FeedMaker
    {
        /// <summary>
        /// Subclasses give only event-feed behaviour.
        /// </summary>
        public abstract Feed makeEventFeed(WatchManager watchManager, Feed @out, java.util.Stack contextStack);

        /// <summary>
        /// Item feeds fall back to the event feed, so both push methods build the same feed.
        /// </summary>
        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, java.util.Stack contextStack)
        {
            return makeEventFeed(watchManager, @out, contextStack);
        }
    }
}
