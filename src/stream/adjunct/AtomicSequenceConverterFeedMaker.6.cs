/*
 * Builds a feed that converts each streamed atomic item to the type an atomic sequence converter
 * requires. makeItemFeed assembles a mapping function from the configuration's conversion rules
 * and the expression's required primitive type. It then installs that function on an
 * ItemMappingFeed wrapping the incoming feed and context stack.
 */
namespace com.weldelia.stream.adjunct
{
	using Feed							= com.weldelia.stream.feed.Feed;
	using ItemFeed						= com.weldelia.stream.feed.ItemFeed;
	using ItemFeedMaker					= com.weldelia.stream.feed.ItemFeedMaker;
	using ItemMappingFeed				= com.weldelia.stream.feed.ItemMappingFeed;
	using WatchManager					= com.weldelia.stream.watch.WatchManager;
	using AtomicSequenceConverter		= net.sf.saxon.expr.AtomicSequenceConverter;
	using AtomicSequenceMappingFunction	= net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction;
	using Expression					= net.sf.saxon.expr.Expression;
	using XPathException				= net.sf.saxon.trans.XPathException;


    internal sealed class AtomicSequenceConverterFeedMaker : ItemFeedMaker
    {
        private AtomicSequenceConverterAdjunct	adjunct;
        private Expression						expression;

        internal AtomicSequenceConverterFeedMaker(AtomicSequenceConverterAdjunct parent, Expression expr)
            : base()
        {
            adjunct					= parent;
            expression				= expr;
        }
         
        /// <exception cref="XPathException">If a dynamic error occurs</exception>
        public override Feed makeItemFeed(WatchManager wm, Feed feed, java.util.Stack contextStack)
        {
            AtomicSequenceMappingFunction	map		= new AtomicSequenceMappingFunction();
            map.rules								= wm.getConfiguration().getConversionRules();
            // The cast assumes the expression passed to the constructor is an
            // AtomicSequenceConverter; any other expression throws InvalidCastException here.
            map.requiredPrimitiveType			    = ((AtomicSequenceConverter) expression).getRequiredPrimitiveType();
            ItemMappingFeed					itemFeed	= new ItemMappingFeed(expression, feed, contextStack);
            // The feed is returned only after its mapping function is set, so it is complete when
            // the caller receives it.
            itemFeed.setItemMappingFunction(map);
            return itemFeed;
        }
    }

}
