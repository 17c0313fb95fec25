/*
 * Streams an item-type check by passing the base expression's streamability through, unless the
 * required type is a document-node test. It supplies an item-checking feed for execution.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct {
    [Implements(new string[]{ "com.weldelia.ee.stream.feed.FeedMaker"})]
    public class ItemCheckerAdjunct : TransmissionAdjunct, FeedMaker{
        [LineNumberTable(22)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemCheckerAdjunct(){
        }

        [LineNumberTable(new byte[]{159, 177, 108, 110, 123, 108, 127, 17, 151})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
        {
            ItemChecker itemChecker = (ItemChecker) this.getExpression();
            // The check by itself leaves the base expression's posture and sweep unchanged, except
            // in the case below.
            PostureAndSweep streamability = Streamability.getStreamability(itemChecker.getBaseExpression(), contextInfo, reasons);
            // A document-node test needs look-ahead into the document's content, so unless the
            // base is already Posture.ROAMING with Sweep.FREE_RANGING, the result is downgraded to that pair.
            if ((streamability.getPosture() != Posture.ROAMING || streamability.getSweep() != Sweep.FREE_RANGING) && itemChecker.getRequiredType() is DocumentNodeTest)
            {
                // As in IsLastExprAdjunct, reasons may be null when the caller wants only the verdict.
                if (reasons != null)
                    reasons.add("The node-test " + itemChecker.getRequiredType() + " requires look-ahead");
                // Runs the static initialization of PostureAndSweep before a new instance is
                // constructed.
                PostureAndSweep.__clinit();
                return new PostureAndSweep(Posture.ROAMING, Sweep.FREE_RANGING);
            }
            return streamability;
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable((ushort) 47)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, XPathContext context)
        {
            // A new ItemCheckingFeed is created on each call, built over this checker expression
            // and writing to out.
            return new ItemCheckingFeed(this.getExpression(), @out, context);
        }

        [Modifiers(Modifiers.Synthetic | Modifiers.Static)]
        [LineNumberTable((ushort) 22)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void __clinit()
        {}

        [HideFromJava]
        static ItemCheckerAdjunct(){
            StreamingAdjunct.__clinit();
        }
    }
}
