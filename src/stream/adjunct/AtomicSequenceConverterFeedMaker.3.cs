/*
 * Streams atomic-sequence conversion without a dedicated feed class. makeItemFeed wires a generic
 * ItemMappingFeed to a mapping function that carries the expression's converter, so items passing
 * through the feed to the output are mapped by that function.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using System;
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using net.sf.saxon.trans;
	using java.util;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.AtomicSequenceConverterAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("AtomicSequenceConverterAdjunct.java")]
	internal sealed class AtomicSequenceConverterFeedMaker : ItemFeedMaker
	{
		private readonly AtomicSequenceConverterAdjunct adjunct;
		private readonly Expression expression;

		[LineNumberTable(new byte[]
		                 	{159, 165, 134, 118, 110, 103})]
		public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
		{
			// A new mapping function is built for each feed. Its converter is taken from the
			// stored expression, which must be an AtomicSequenceConverter or the cast throws.
			AtomicSequenceConverter.AtomicSequenceMappingFunction f = new AtomicSequenceConverter.AtomicSequenceMappingFunction();
			f.setConverter(((AtomicSequenceConverter)expression).getConverter());
			ItemMappingFeed mappingFeed = new ItemMappingFeed(expression, output, context);
			// The feed is returned only after its mapping function is set, so a caller never
			// receives it without one.
			mappingFeed.setItemMappingFunction(f);
			
			return mappingFeed;
		}

		[LineNumberTable(21)]
		internal AtomicSequenceConverterFeedMaker(AtomicSequenceConverterAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
