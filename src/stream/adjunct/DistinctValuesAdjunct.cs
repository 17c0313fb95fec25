/*
 * Supplies the feed maker used when a distinct-values expression is evaluated over streamed input,
 * handing each request to a new DistinctValuesFeedMaker.
 */
namespace com.weldelia.stream.adjunct {
    public class DistinctValuesAdjunct : StreamingAdjunct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)16)]
        public DistinctValuesAdjunct() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)19)]
        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg) {
            // The int argument is ignored, so every operand position gets the same kind of feed
            // maker, bound to this adjunct and the expression.
            return new DistinctValuesFeedMaker(this, expression);
        }
    }
}
