/*
 * Creates a CardinalityCheckingFeed for a streamed cardinality-checking expression, one new feed
 * per call, writing into the supplied downstream feed.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.trans;
    using java.util;

    internal sealed partial class CardinalityCheckerFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// The watch manager is ignored; only the expression, result and context stack are passed
        /// on.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack) => 
            new CardinalityCheckingFeed(this.expression, result, contextStack);

        internal CardinalityCheckerFeedMaker(CardinalityCheckerAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
