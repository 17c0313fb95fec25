/*
 * Runs the controlled expression of a context-switching expression for each node the watch selects
 * and sends every item it yields to the result feed. open creates a new context with a
 * ManualIterator and pushes it onto the shared context stack, and close pops it, so the two must
 * be paired. Both selection callbacks set the node as context item, advance the position and
 * evaluate the action at once, so parent and leaf nodes are handled alike and nothing waits for a
 * parent to end.
 */
namespace com.weldelia.stream.watch {
    public class ForEachComposingWatch : ComposingWatch {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/ContextSwitchingExpression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)184, (byte)106, (byte)108 })]
        public ForEachComposingWatch(net.sf.saxon.expr.ContextSwitchingExpression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(result, contextStack) {
            // Only the controlled expression is kept; the rest of the expression is not consulted
            // after construction.
            action = expression.getControlledExpression();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)189, (byte)102, (byte)113, (byte)102, (byte)108, (byte)114 })]
        public override void open() {
            base.open();
            // This uses newContext rather than a minor context, built from the watch's context
            // after base.open has run.
            localContext = getContext().newContext();
            net.sf.saxon.tree.iter.ManualIterator manual = new net.sf.saxon.tree.iter.ManualIterator();
            // The same context is reused for every selected node; only its iterator's item and
            // position change.
            localContext.setCurrentIterator(manual);
            getContextStack().push(localContext);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)17, (byte)113, (byte)103, (byte)198, (byte)103, (byte)146, (byte)103, (byte)99, (byte)130, (byte)103, (byte)98 })]
        public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.stream.om.FleetingNode node, int locationId) {
            // The iterator is read back from the context rather than stored, so it must still be
            // the ManualIterator installed in open.
            net.sf.saxon.tree.iter.ManualIterator manual = (net.sf.saxon.tree.iter.ManualIterator)localContext.getCurrentIterator();
            manual.setContextItem(node);
            // Parent and leaf selections share one position count. If a parent is selected and
            // then a leaf, the leaf has position 2.
            manual.incrementPosition();
            com.weldelia.stream.feed.Feed result = getResult();
            net.sf.saxon.om.SequenceIterator iterator = action.iterate(localContext);
            net.sf.saxon.om.Item item;
            while (true) {
                item = iterator.next();
                if (item == null) {
                    break;
                }
                result.append(item);
            }
            // No receiver is returned for the parent's content, because all output for this node
            // has already been produced here.
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)43, (byte)113, (byte)103, (byte)102, (byte)103, (byte)146, (byte)103, (byte)99, (byte)130, (byte)103, (byte)98 })]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void notifySelectedLeafNode(com.weldelia.stream.om.FleetingNode node, int locationId) {
            net.sf.saxon.tree.iter.ManualIterator manual = (net.sf.saxon.tree.iter.ManualIterator)localContext.getCurrentIterator();
            manual.setContextItem(node);
            manual.incrementPosition();
            com.weldelia.stream.feed.Feed result = getResult();
            net.sf.saxon.om.SequenceIterator iterator = action.iterate(localContext);
            net.sf.saxon.om.Item item;
            while (true) {
                item = iterator.next();
                if (item == null) {
                    break;
                }
                result.append(item);
            }
        }
        
        /// <summary>
        /// Nothing is done at the end of a parent, since the action already ran when the parent
        /// started.
        /// </summary>
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void endSelectedParentNode(int locationId) {
        }
        
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)72, (byte)108, (byte)102 })]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void close() {
            // Popping before base.close removes the context pushed in open, which must still be on
            // top of the stack here.
            getContextStack().pop();
            base.close();
        }
        
        private net.sf.saxon.expr.XPathContext localContext;
        
        private net.sf.saxon.expr.Expression action;
    }
}
