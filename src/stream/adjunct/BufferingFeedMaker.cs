/*
 * Makes buffering feeds for an expression. Each call creates a new buffering feed over the stored
 * expression that writes to the given result.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class BufferingFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
    {
        internal BufferingFeedMaker(global::com.weldelia.stream.adjunct.StreamingAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
        {
            // The maker takes any streaming adjunct, not one particular kind. The expression is
            // read again on every makeItemFeed call.
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            return new global::com.weldelia.stream.feed.BufferingFeed(this.expression, result, contextStack);
        }
    }
}
