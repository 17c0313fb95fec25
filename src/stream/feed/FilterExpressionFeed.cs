/*
 * Applies a filter expression's predicate to each streamed item and forwards the items that
 * satisfy it. The constructor prepares a minor context whose current iterator is a ManualIterator.
 * Each append can then set the context item and, for positional predicates, advance the position
 * before evaluating the predicate in that context.
 */
namespace com.weldelia.stream.feed {
    public class FilterExpressionFeed : ItemFeed {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)172, (byte)107, (byte)113, (byte)118, (byte)107, (byte)113, (byte)127, (byte)2 })]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public FilterExpressionFeed(net.sf.saxon.expr.Expression expr, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
            filter = ((net.sf.saxon.expr.FilterExpression)expr).getControlledExpression();
            // The context is taken from whatever is on top of the stack when the feed is
            // constructed, not at each append.
            localContext = ((net.sf.saxon.expr.XPathContext)contextStack.peek()).newMinorContext();
            manual = new net.sf.saxon.tree.iter.ManualIterator();
            localContext.setCurrentIterator(manual);
            // Whether the predicate is positional is decided once here, and that choice picks the
            // evaluation path in append.
            isPositional = ((net.sf.saxon.expr.FilterExpression)expr).isPositional(localContext.getConfiguration().getTypeHierarchy());
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)188, (byte)140, (byte)104, (byte)107, (byte)114, (byte)103, (byte)98, (byte)146, (byte)99, (byte)140 })]
        public override void append(net.sf.saxon.om.Item item) {
            manual.setContextItem(item);
            bool matches;
            if (isPositional) {
                // The position advances only on the positional path, and it counts every item
                // seen, matched or not; the third item has position 3.
                manual.incrementPosition();
                net.sf.saxon.om.SequenceIterator iterator = filter.iterate(localContext);
                net.sf.saxon.om.Item first = iterator.next();
                // A single numeric result is compared with the position, so a predicate yielding 2
                // keeps only the second item. Otherwise the predicate is evaluated again and its
                // effective boolean value decides.
                if (first is net.sf.saxon.value.NumericValue && iterator.next() == null) {
                    matches = ((net.sf.saxon.value.NumericValue)first).getDoubleValue() == manual.position();
                } else {
                    matches = net.sf.saxon.expr.parser.ExpressionTool.effectiveBooleanValue(filter.iterate(localContext));
                }
            } else {
                matches = filter.effectiveBooleanValue(localContext);
            }
            if (matches) {
                getResult().append(item);
            }
        }
        
        internal net.sf.saxon.expr.Expression filter;
        
        internal net.sf.saxon.expr.XPathContext localContext;
        
        internal net.sf.saxon.tree.iter.ManualIterator manual;
        
        internal bool isPositional;
    }
}
