/*
 * Makes streaming feeds for an average computation. Each call creates a new averaging feed over
 * the stored expression, writing to the given result.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class AverageFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
    {
        public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            return new global::com.weldelia.stream.feed.AvgFeed(this.expression, result, contextStack);
        }

        internal AverageFeedMaker(global::com.weldelia.stream.adjunct.AverageAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
        {
            // The adjunct and expression are stored unchanged. makeItemFeed reads the expression
            // on every call to build a new feed.
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
