/*
 * Reports whether a watched stream produced at least one match, turning the count kept by
 * CountWatch into one boolean on close.
 */
namespace com.weldelia.stream.watch {
    public class ExistsWatch : CountWatch {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)159, (byte)104 })]
        public ExistsWatch(net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(result, contextStack) {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)163, (byte)122, (byte)107 })]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void close() {
            // Any count above zero gives true, so one match and a thousand matches give the same
            // result. The result feed is closed after the value is appended.
            getResult().append(net.sf.saxon.value.BooleanValue.get(count > 0L));
            getResult().close();
        }
    }
}
