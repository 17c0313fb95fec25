/*
 * Supports streaming of a document-constructor instruction. It supplies a feed maker for the
 * instruction and two static hooks that wrap the streamed content in document start and end
 * events. Both hooks write to the receiver of the context at the top of the context stack.
 * processLeft must run before the content is written and processRight after it, against the same
 * top context, so that startDocument and endDocument pair up.
 */
namespace com.weldelia.stream.adjunct {
    public class DocumentInstrAdjunct : StreamingAdjunct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)16)]
        public DocumentInstrAdjunct() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)19)]
        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg) {
            // The int argument is ignored; every call yields a fresh DocumentInstrEventFeedMaker.
            return new DocumentInstrEventFeedMaker(this, expression);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)176, (byte)108, (byte)108 })]
        [IKVM.Attributes.SignatureAttribute("(Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;Ljava/util/Stack<Ljava/lang/Object;>;)V")]
        public static void processLeft(java.util.Stack contextStack, java.util.Stack state) {
            // This peeks rather than pops, so the context stays on the stack for the content and
            // for processRight. The state stack is not used.
            net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
            context.getReceiver().startDocument(0);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)187, (byte)117 })]
        [IKVM.Attributes.SignatureAttribute("(Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;Ljava/util/Stack<Ljava/lang/Object;>;)V")]
        public static void processRight(java.util.Stack contextStack, java.util.Stack state) {
            ((net.sf.saxon.expr.XPathContext)contextStack.peek()).getReceiver().endDocument();
        }
    }
}
