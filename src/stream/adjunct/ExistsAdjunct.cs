/*
 * Builds a watch maker for an aggregate call by turning its first argument into a streaming
 * pattern. When no pattern can be made, null is returned and the reasons are left in the caller's
 * list.
 */
namespace com.weldelia.stream.adjunct {
    public class ExistsAdjunct : StreamingAdjunct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)21)]
        public ExistsAdjunct() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/stream/watch/WatchMaker;")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)166, (byte)110, (byte)110, (byte)99, (byte)235, (byte)72 })]
        public override com.weldelia.stream.watch.WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure) {
            // Only the first argument is turned into a pattern; any others are ignored.
            net.sf.saxon.expr.Expression argument = ((net.sf.saxon.functions.Aggregate)expression).getArguments()[0];
            net.sf.saxon.pattern.Pattern pattern = com.weldelia.stream.adjunct.StreamingPatternMaker.makeStreamingPattern(argument, getConfiguration(), reasonsForFailure);
            if (pattern != null) {
                // The watch maker is built from this adjunct, the whole expression and the
                // pattern.
                return new kf(this, expression, pattern);
            }
            return null;
        }
    }
}
