/*
 * Decides the streamability of a last() call from the posture of its context item. Climbing,
 * striding or crawling contexts, which are streamed nodes, yield roaming and free, with a reason
 * recorded when a reasons list is supplied; any other posture yields grounded and motionless.
 */
using System.Collections.Generic;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.stream.adjunct
{
	/// <summary>
	/// This class provides methods for static analysis and evaluation of the last() function
	/// with surrounding streamability analysis.
	/// </summary>

    public class LastAdjunct : StreamingAdjunct
    {
        public LastAdjunct()
        {
        }


        public override Pattern toStreamingPattern(net.sf.saxon.Configuration config)
        {
            // No streaming pattern is offered for last().
            return null;
        }

        public override PostureAndSweep computeStreamability(bool allowExtensions, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo, java.util.List reasons)
        {
            Posture pItem;
            pItem = contextInfo.getContextItemPosture();

            if (pItem == Posture.CLIMBING ||
                pItem == Posture.STRIDING ||
                pItem == Posture.CRAWLING)
            {
                if (reasons != null)
                    reasons.add("Call to last() is not streamable when processing streamed nodes");
                return com.weldelia.ee.stream.PostureAndSweep.ROAMING_AND_FREE;
                
            }
            else
            {
                return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
            }
        }
    }
}
