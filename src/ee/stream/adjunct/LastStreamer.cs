/*
 * Judges whether a call to last() can be streamed. The call is rejected when the context item has
 * a striding, crawling or roaming posture; otherwise it is reported as grounded and motionless. No
 * streaming pattern is ever supplied for it.
 */
using com.weldelia.ee.stream;
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.stream.adjunct
{
    using Configuration = net.sf.saxon.Configuration;
    using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
    using Pattern = net.sf.saxon.pattern.Pattern;
    using LineNumberTableAttribute = IKVM.Attributes.LineNumberTableAttribute;
    using List = java.util.List;
    using SignatureAttribute = IKVM.Attributes.SignatureAttribute;

    /// <summary>
    /// StreamingAdjunct representing a call on the last() function in a posture where it is not streamable
    /// </summary>
    public class LastStreamer : StreamingAdjunct
    {
        [LineNumberTable((ushort)12)]
        public LastStreamer()
        {
        }

        /// <summary>
        /// Returning null means this call offers no pattern for matching streamed nodes.
        /// </summary>
        public override Pattern toStreamingPattern(Configuration config)
        {
            return null;
        }

        [LineNumberTable(new byte[] { 159, 171, 103, 120, 99, 140, 134 })]
        [Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
        {
            Posture contextItemPosture = contextInfo.getContextItemPosture();
            // Any other posture, such as grounded, falls through to the grounded-and-motionless
            // result at the end.
            if (contextItemPosture == Posture.STRIDING || contextItemPosture == Posture.CRAWLING || contextItemPosture == Posture.ROAMING)
            {
                // The reasons list is optional, so the explanation is recorded only when the
                // caller passes a list.
                if (reasons != null)
                {
                    reasons.add("Call to last() is not streamable when processing streamed nodes");
                }
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
        }
    }
}
