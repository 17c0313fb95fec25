/*
 * Forwards streamed items to the result feed but drops any text node whose string value is empty.
 * Every other item, including non-empty text nodes and non-text items, passes through unchanged
 * and in order.
 */
namespace com.weldelia.stream.feed {
    public class EmptyTextNodeRemoverFeed : ItemFeed {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)167, (byte)105 })]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public EmptyTextNodeRemoverFeed(net.sf.saxon.expr.Expression expr, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)178, (byte)127, (byte)9, (byte)204 })]
        public override void append(net.sf.saxon.om.Item item) {
            if (net.sf.saxon.expr.AdjacentTextNodeMerger.isTextNode(item)) {
                java.lang.CharSequence value = item.getStringValueCS();
                // A zero-length text node returns early without reaching the result. A text node
                // holding only whitespace has a length above zero and is kept.
                if (value.length() == 0) {
                    return;
                }
            }
            getResult().append(item);
        }
    }
}
