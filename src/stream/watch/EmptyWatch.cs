/*
 * Reports whether a watched stream produced no matches. It takes the count kept by CountWatch and
 * emits a single boolean when the watch closes.
 */
namespace com.weldelia.stream.watch {
    public class EmptyWatch : CountWatch {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)159, (byte)104 })]
        public EmptyWatch(net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(result, contextStack) {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)163, (byte)122, (byte)107 })]
        public override void close() {
            // The value is true only when the count is zero; the expression passed to the
            // constructor is not kept. The result feed is closed right after the boolean is
            // appended.
            getResult().append(net.sf.saxon.value.BooleanValue.get(count == 0L));
            getResult().close();
        }
    }
}
