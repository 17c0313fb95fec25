/*
 * Creates a BufferingFeed for an expression, one new feed per call; unlike its neighbours the
 * maker accepts any StreamingAdjunct.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.trans;

    internal sealed partial class BufferingFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// The watch manager is unused; the feed receives the stored expression, downstream result
        /// and context stack.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, java.util.Stack contextStack) => 
            new BufferingFeed(this.expression, result, contextStack);

        internal BufferingFeedMaker(StreamingAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
