/*
 * Creates an ApplyTemplatesFeed for a streamed apply-templates expression, one new feed per call,
 * writing into the supplied downstream feed.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.instruct;
    using net.sf.saxon.trans;
    using java.util;

    internal sealed partial class ApplyTemplatesFeedMaker : ItemFeedMaker
    {
        /// <summary>
        /// The cast requires the stored expression to be an ApplyTemplates instance; any other type
        /// throws InvalidCastException when the feed is made, not when the maker is constructed.
        /// </summary>
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack) => 
            new ApplyTemplatesFeed((ApplyTemplates) this.expression, result, contextStack);

        internal ApplyTemplatesFeedMaker(ApplyTemplatesAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
