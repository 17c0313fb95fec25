/*
 * Counts the items that reach this feed and, when the feed closes, sends the total to the result
 * feed as a single integer value. open must run before items arrive because it resets the counter,
 * and close emits the count before delegating to the base close.
 */
namespace com.weldelia.stream.feed {
    public class CountFeed : ItemFeed {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)163, (byte)105 })]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public CountFeed(net.sf.saxon.expr.Expression expr, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)167, (byte)102, (byte)104 })]
        public override void open() {
            base.open();
            // Resetting after base.open lets the same feed be reopened and counted from zero
            // again.
            count = 0L;
        }
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)179, (byte)111 })]
        public override void append(net.sf.saxon.om.Item item) {
            // Items are neither inspected nor forwarded; only the running total is kept.
            count++;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)183, (byte)118, (byte)102 })]
        public override void close() {
            // For example, three appended items produce a result of 3; with none, 0 is sent.
            getResult().append(net.sf.saxon.value.Int64Value.makeIntegerValue(count));
            base.close();
        }
        
        internal long count;
    }
}
