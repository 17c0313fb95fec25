/*
 * Buffers every item of the input sequence, then evaluates the wrapped expression once over the
 * buffered sequence and forwards its results. append only collects items, and warns once a second
 * item shows that the input will not be streamed. close hands the collected items to the
 * expression through the context's stack frame, iterates the expression, passes each result item
 * on to the downstream feed and then closes that feed.
 */
namespace com.weldelia.stream.feed {
    public class BufferingFeed : ItemFeed {
        [IKVM.Attributes.SignatureAttribute("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
        private java.util.List inputValue;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 171, 0xeb, 61, 204})]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<" +
            "Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public BufferingFeed(net.sf.saxon.expr.Expression expr, Feed result, java.util.Stack contextStack) : 
                base(expr, result, contextStack) {
            // The list starts empty for the first batch.
            this.inputValue = new java.util.ArrayList(4);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 182, 0x6d, 142, 103, 191, 57, 131})]
        public override void append(net.sf.saxon.om.Item item) {
            // The item is stored before the size check, so the size already counts it.
            this.inputValue.add(item);
            // The check is for exactly two, so the warning is issued once per batch, when a second
            // item arrives. A batch of one item never warns, and a batch of five warns only once.
            if (this.inputValue.size() == 2) {
                try {
                    net.sf.saxon.expr.XPathContext context = this.getContext();
                    context.getController().getErrorListener().warning(new javax.xml.transform.TransformerException(new java.lang.StringBuilder().append("Execution of ").append(this.getExpression().getExpressionName()).append(" is not fully streamed").toString()));
                }catch (java.lang.Exception e) {
                    // Any failure while getting the context or reporting the warning is printed to
                    // standard error. The item has already been buffered, so append still
                    // completes normally.
                    java.lang.System.err.println(new java.lang.StringBuilder().append("Failed to output warning because ").append(e).toString());
                }
            }
            
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{8, 123, 108, 146, 103, 99, 130, 108, 98, 107})]
        public override void close() {
            // The whole buffered sequence is pushed onto the stack frame before the expression is
            // iterated.
            this.getContext().getStackFrame().pushDynamicValue(net.sf.saxon.value.SequenceExtent.makeSequenceExtent(this.inputValue));
            // The next batch starts with an empty list.
            this.inputValue = new java.util.ArrayList(4);
            net.sf.saxon.om.SequenceIterator i = this.getExpression().iterate(this.getContext());
            for (net.sf.saxon.om.Item item = i.next(); item != null; item = i.next())
                this.getResult().append(item);
            
            // The downstream feed is closed only after every result item has been appended.
            this.getResult().close();
        }
    }
}
