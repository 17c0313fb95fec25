/*
 * Streams an atomic sequence conversion as a plain item-mapping feed. The feed is set up to run
 * the expression's converter on each item that flows through it.
 */
namespace com.weldelia.stream.adjunct
{
    sealed partial class AtomicSequenceConverterFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
    {
        public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
        {
            // A separate mapping function is created for each feed. It receives the converter held
            // by the expression, so this cast requires the stored expression to be an
            // AtomicSequenceConverter.
            global::net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction mappingFunction = new global::net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction();
            mappingFunction.setConverter(((global::net.sf.saxon.expr.AtomicSequenceConverter)this.expression).getConverter());
            global::com.weldelia.stream.feed.ItemMappingFeed feed = new global::com.weldelia.stream.feed.ItemMappingFeed(this.expression, result, contextStack);
            // The mapping function is attached before the feed is returned, so the caller gets a
            // feed that is already set up to convert items.
            feed.setItemMappingFunction(mappingFunction);
            return feed;
        }

        internal AtomicSequenceConverterFeedMaker(global::com.weldelia.stream.adjunct.AtomicSequenceConverterAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
