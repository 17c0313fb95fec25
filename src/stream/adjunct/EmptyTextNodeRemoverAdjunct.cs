/*
 * Lets an empty-text-node-removal expression take part in streaming in one of two ways. It can act
 * as a watch driven by a streaming pattern built from its operand, or as a feed that filters the
 * items arriving on its single operand.
 */
namespace com.weldelia.stream.adjunct {
    public class EmptyTextNodeRemoverAdjunct : StreamingAdjunct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)24)]
        public EmptyTextNodeRemoverAdjunct() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/stream/watch/WatchMaker;")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)169, (byte)103, (byte)104, (byte)130, (byte)103, (byte)110, (byte)99, (byte)234, (byte)72 })]
        public override com.weldelia.stream.watch.WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure) {
            // Any other expression type fails this cast with InvalidCastException.
            net.sf.saxon.expr.EmptyTextNodeRemover remover = (net.sf.saxon.expr.EmptyTextNodeRemover)expression;
            // Null means no watch maker is offered when the remover does not consume the stream,
            // and no reason is added to the list in that case.
            if (!com.weldelia.stream.adjunct.ExpressionInverter.consumesStream(remover)) {
                return null;
            }
            net.sf.saxon.expr.Expression baseExpression = remover.getBaseExpression();
            // Building the pattern may append explanations to reasonsForFailure. A null pattern
            // also yields a null watch maker.
            net.sf.saxon.pattern.Pattern pattern = com.weldelia.stream.adjunct.StreamingPatternMaker.makeStreamingPattern(baseExpression, getConfiguration(), reasonsForFailure);
            if (pattern != null) {
                return new kd(this, pattern);
            }
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)188, (byte)99, (byte)130 })]
        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg) {
            // Only operand 0 can be fed; any other operand index gets null.
            if (arg != 0) {
                return null;
            } else {
                return new EmptyTextNodeRemoverFeedMaker(this, expression);
            }
        }
    }
}
