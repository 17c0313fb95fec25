/*
 * Makes streaming feeds for an apply-templates instruction. Each call wraps the stored expression
 * in a new feed that writes to the given result.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class ApplyTemplatesFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
    {
        public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            // The cast runs on each call. If this maker was built with an expression that is not
            // an ApplyTemplates, this line throws an InvalidCastException when the feed is
            // requested, not when the maker is constructed.
            return new global::com.weldelia.stream.feed.ApplyTemplatesFeed((global::net.sf.saxon.expr.instruct.ApplyTemplates)this.applyTemplatesExpression, result, contextStack);
        }

        internal ApplyTemplatesFeedMaker(global::com.weldelia.stream.adjunct.ApplyTemplatesAdjunct adjunct, global::net.sf.saxon.expr.Expression applyTemplatesExpression)
        {
            this.adjunct = adjunct;
            this.applyTemplatesExpression = applyTemplatesExpression;
        }
    }
}
