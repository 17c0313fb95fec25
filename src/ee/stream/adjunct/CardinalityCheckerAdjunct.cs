using java.util;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream.adjunct {
    public class CardinalityCheckerAdjunct : TransmissionAdjunct, FeedMaker
    {


        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            // No watch maker is supplied; the checker works only through the item feed made below.
            return null;
        }


        /// <summary>Analyze an expression to see whether it can be processed in streaming mode using the "push" strategy</summary>
        /// 
        /// <param name="contextInfo">The input context item</param>
        /// <param name="reasons">If non-null, a list to which error messages explaining any
        /// problems are added</param>
        /// <returns>  a PostureAndSweep object indicating whether the expression is streamable</returns>
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
        {
            CardinalityChecker c = (CardinalityChecker)getExpression();
            // The checker itself adds nothing to streamability; posture and sweep are those of its
            // base expression.
            return Streamability.getStreamability(c.getBaseExpression(), contextInfo, reasons);
        }


        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
                // Counting is left to CardinalityCheckingFeed, which checks items as they pass
                // rather than buffering the sequence.
                return new CardinalityCheckingFeed(getExpression(), @out, context);
        }
    }
}
