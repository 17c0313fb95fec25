/*
 * Evaluates a context-switching expression's controlled expression once for each streamed item,
 * with that item as the context item. Every result item is forwarded to the result feed in order.
 * The context and ManualIterator are set up once in the constructor and reused for every item.
 */
namespace com.weldelia.stream.feed {
    public class ForEachFeed : ItemFeed {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)169, (byte)107, (byte)113, (byte)118, (byte)107, (byte)113 })]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public ForEachFeed(net.sf.saxon.expr.Expression expr, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
            step = ((net.sf.saxon.expr.ContextSwitchingExpression)expr).getControlledExpression();
            // This context is built from the one on top of the stack when the feed is constructed.
            localContext = ((net.sf.saxon.expr.XPathContext)contextStack.peek()).newMinorContext();
            manual = new net.sf.saxon.tree.iter.ManualIterator();
            localContext.setCurrentIterator(manual);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)184, (byte)108, (byte)107, (byte)146, (byte)103, (byte)99, (byte)130, (byte)108, (byte)98 })]
        public override void append(net.sf.saxon.om.Item item) {
            manual.setContextItem(item);
            // The position rises by one per item, so within the step the first item has position 1
            // and the second has position 2.
            manual.incrementPosition();
            net.sf.saxon.om.SequenceIterator iterator = step.iterate(localContext);
            net.sf.saxon.om.Item next;
            while (true) {
                next = iterator.next();
                if (next == null) {
                    break;
                }
                // An item whose step yields nothing adds nothing to the result.
                getResult().append(next);
            }
        }
        
        internal net.sf.saxon.expr.Expression step;
        
        internal net.sf.saxon.expr.XPathContext localContext;
        
        internal net.sf.saxon.tree.iter.ManualIterator manual;
    }
}
