/*
 * Streams an atomic-type conversion without a dedicated feed class. It creates a generic
 * ItemMappingFeed and plugs in an AtomicSequenceMappingFunction. That function carries the
 * converter taken from the AtomicSequenceConverter expression, so each incoming item is converted
 * as it passes to the downstream feed.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), EnclosingMethodAttribute("com.weldelia.stream.adjunct.AtomicSequenceConverterAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), SourceFile("AtomicSequenceConverterAdjunct.java"), InnerClass(null, default(Modifiers))]
	internal sealed class AtomicSequenceConverterFeedMaker : ItemFeedMaker
	{
		[LineNumberTable(21), MethodImpl(MethodImplOptions.NoInlining)]
		internal AtomicSequenceConverterFeedMaker(AtomicSequenceConverterAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		[LineNumberTable(new byte[] { 159, 165, 134, 118, 110, 103 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			AtomicSequenceConverter.AtomicSequenceMappingFunction result = new AtomicSequenceConverter.AtomicSequenceMappingFunction();
			// Copies the expression's converter into the mapping function. This cast fails if the
			// captured expression is not an AtomicSequenceConverter.
			result.setConverter(((AtomicSequenceConverter)this.expression).getConverter());
			ItemMappingFeed feed = new ItemMappingFeed(this.expression, downstream, stack);
			// The mapping function is attached here, before the caller receives the feed, so it is
			// in place before any item can be appended.
			feed.setItemMappingFunction(result);
			return feed;
		}
		
		private AtomicSequenceConverterAdjunct adjunct;
		
		private Expression expression;
	}
}
