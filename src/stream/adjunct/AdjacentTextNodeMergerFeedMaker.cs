/*
 * Makes streaming feeds for an expression that merges adjacent text nodes. Each call builds a new
 * feed that holds the stored expression and sends its output to the given result feed.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class AdjacentTextNodeMergerFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
    {
        public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            return new global::com.weldelia.stream.feed.AdjacentTextNodeMergerFeed(this.expression, result, contextStack);
        }

        internal AdjacentTextNodeMergerFeedMaker(global::com.weldelia.stream.adjunct.AdjacentTextNodeMergerAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
        {
            // Both references are stored as given, and no null check is made. The expression is
            // read again on every makeItemFeed call.
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
