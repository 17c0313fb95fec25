/*
 * Supplies the feed maker used when a first-item expression is evaluated over streamed input.
 */
namespace com.weldelia.stream.adjunct {
    public class FirstItemExpressionAdjunct : StreamingAdjunct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)17)]
        public FirstItemExpressionAdjunct() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)162, (byte)103 })]
        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expr, int arg) {
            // Any other expression type fails this cast. The int argument is ignored, and the feed
            // maker receives the typed expression rather than the general one.
            net.sf.saxon.expr.FirstItemExpression firstItem = (net.sf.saxon.expr.FirstItemExpression)expr;
            return new FirstItemFeedMaker(this, firstItem);
        }
    }
}
