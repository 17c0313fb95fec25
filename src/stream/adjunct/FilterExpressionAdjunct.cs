/*
 * Checks a filter expression's predicate before streaming it and, when the predicate passes,
 * supplies a feed maker that applies it to the streamed items. Two kinds of predicate are rejected
 * here with error SXST0067, located at the filter expression. One has bit 8 set in its
 * dependencies and is reported as a use of last(); the other is one that Streamability finds to
 * select sideways, reported as a use of the preceding or following axes.
 */
namespace com.weldelia.stream.adjunct {
    public class FilterExpressionAdjunct : StreamingAdjunct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)19)]
        public FilterExpressionAdjunct() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)164, (byte)103, (byte)111, (byte)107, (byte)107, (byte)103, (byte)135, (byte)109, (byte)107, (byte)107, (byte)103, (byte)135 })]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expr, int arg) {
            net.sf.saxon.expr.FilterExpression filter = (net.sf.saxon.expr.FilterExpression)expr;
            // The last() check comes first, so a predicate that fails both tests is reported as a
            // last() error.
            if ((filter.getControlledExpression().getDependencies() & 8) != 0) {
                net.sf.saxon.trans.XPathException lastError = new net.sf.saxon.trans.XPathException("Cannot use last() in a predicate applied to the streamed input");
                lastError.setErrorCode("SXST0067");
                lastError.setLocator((javax.xml.transform.SourceLocator)filter);
                throw lastError;
            } else {
                if (com.weldelia.stream.adjunct.Streamability.selectsSideways(filter.getControlledExpression())) {
                    net.sf.saxon.trans.XPathException axisError = new net.sf.saxon.trans.XPathException("Cannot use preceding/following axes in a predicate applied to the streamed input");
                    axisError.setErrorCode("SXST0067");
                    axisError.setLocator((javax.xml.transform.SourceLocator)filter);
                    throw axisError;
                }
                // The int argument is not consulted.
                return new FilterExpressionFeedMaker(this, expr);
            }
        }
    }
}
