/*
 * Streams an atomic-sequence conversion without a dedicated feed class: a generic ItemMappingFeed
 * is given a mapping function that carries the converter taken from the AtomicSequenceConverter
 * expression.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.trans;
    using java.util;

    internal sealed partial class AtomicSequenceConverterFeedMaker : ItemFeedMaker
    {
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack)
        {
            AtomicSequenceConverter.AtomicSequenceMappingFunction mappingFunction = new AtomicSequenceConverter.AtomicSequenceMappingFunction();
            // Each call builds a new mapping function and reads the converter from the expression
            // at that moment; the cast needs the expression to be an AtomicSequenceConverter.
            mappingFunction.setConverter(((AtomicSequenceConverter) this.expression).getConverter());
            ItemMappingFeed feed = new ItemMappingFeed(this.expression, result, contextStack);
            feed.setItemMappingFunction(mappingFunction);
            return feed;
        }

        internal AtomicSequenceConverterFeedMaker(AtomicSequenceConverterAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
