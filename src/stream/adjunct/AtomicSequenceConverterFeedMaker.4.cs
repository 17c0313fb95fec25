/*
 * Creates a feed that converts each streamed atomic item using the converter of an
 * AtomicSequenceConverter expression. makeItemFeed puts that converter into a new mapping
 * function. It then attaches the function to a general ItemMappingFeed, which writes to the given
 * result feed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	internal sealed class AtomicSequenceConverterFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly global::com.weldelia.stream.adjunct.AtomicSequenceConverterAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression expression;

		internal AtomicSequenceConverterFeedMaker(global::com.weldelia.stream.adjunct.AtomicSequenceConverterAdjunct adjunct, global::net.sf.saxon.expr.Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
		{
			// Each feed gets its own mapping function, so feeds made from one maker never share a
			// function instance.
			global::net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction mappingFunction = new global::net.sf.saxon.expr.AtomicSequenceConverter.AtomicSequenceMappingFunction();
			// The cast needs the stored expression to be an AtomicSequenceConverter. The converter
			// is read from it each time a feed is made.
			mappingFunction.setConverter(((global::net.sf.saxon.expr.AtomicSequenceConverter)this.expression).getConverter());
			global::com.weldelia.stream.feed.ItemMappingFeed feed = new global::com.weldelia.stream.feed.ItemMappingFeed(this.expression, result, contextStack);
			feed.setItemMappingFunction(mappingFunction);
			return feed;
		}
	}
}

#pragma warning restore 1591
