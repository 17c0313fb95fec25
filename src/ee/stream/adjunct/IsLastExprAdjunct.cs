/*
 * Judges the streamability of an expression tested for being last, based only on the posture of
 * the context item.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.stream;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.stream.adjunct {
    public class IsLastExprAdjunct : StreamingAdjunct
    {
        [LineNumberTable(12)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IsLastExprAdjunct(){
        }

        [LineNumberTable(new byte[]{159, 171, 103, 120, 99, 140, 134})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
        {
            Posture contextItemPosture = contextInfo.getContextItemPosture();
            // For these three context postures the expression is reported as not streamable. A
            // reason is recorded when a list is supplied, and roaming with a free-ranging sweep is
            // returned.
            if (contextItemPosture == Posture.STRIDING || contextItemPosture == Posture.CRAWLING || contextItemPosture == Posture.ROAMING)
            {
                if (reasons != null)
                    reasons.add("Call to last() is not streamable when processing streamed nodes");
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            // Any other context posture leaves the expression grounded and motionless.
            return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
        }

        public override Pattern toStreamingPattern(Configuration config)
        {
            // No pattern form is offered for this expression.
            return null;
        }

        [Modifiers(Modifiers.Synthetic | Modifiers.Static)]
        [LineNumberTable((ushort) 12)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void __clinit()
        {}

        [HideFromJava]
        static IsLastExprAdjunct(){
            StreamingAdjunct.__clinit();
        }
    }
}
