/*
 * Makes block event feeds. The maker passes itself to each feed, which reads splitIndex from it to
 * decide which children to evaluate on open and which on close.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class BlockEventFeedMaker : global::com.weldelia.stream.feed.EventFeedMaker
    {
        public override global::com.weldelia.stream.feed.Feed makeEventFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            return new BlockEventFeed(this, this.expression, result, contextStack);
        }

        internal BlockEventFeedMaker(global::com.weldelia.stream.adjunct.BlockAdjunct adjunct, global::net.sf.saxon.expr.Expression expression, int splitIndex)
        {
            this.adjunct = adjunct;
            this.expression = expression;
            // splitIndex marks the child whose items arrive through append. The feed indexes the
            // block's children with it, so it is expected to be less than the number of children.
            this.splitIndex = splitIndex;
        }
    }
}
