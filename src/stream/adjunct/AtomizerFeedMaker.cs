/*
 * Makes streaming feeds that atomize items. Each call creates a new feed over the stored
 * expression that writes to the given result.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class AtomizerFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
    {
        public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            return new global::com.weldelia.stream.feed.AtomizerFeed(this.expression, result, contextStack);
        }

        internal AtomizerFeedMaker(global::com.weldelia.stream.adjunct.AtomizerAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
        {
            // The adjunct and expression are stored unchanged. makeItemFeed reads the expression
            // on every call to build a new feed.
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
