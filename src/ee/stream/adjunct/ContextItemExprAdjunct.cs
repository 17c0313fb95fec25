/*
 * Gives the context item expression its streaming behaviour: it matches as the anchor pattern and
 * never moves the stream, keeping the context posture unless the static type rules out nodes.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using java.util;

namespace com.weldelia.ee.stream.adjunct {

    public class ContextItemExprAdjunct : StreamingAdjunct {

        public ContextItemExprAdjunct() {
        }

        public override Pattern toStreamingPattern(Configuration config) {
            return AnchorPattern.getInstance();
        }

        [Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons) {
            // A context item that can never be a node is grounded.
            if (!contextInfo.getItemType().getUType().overlaps(UType.ANY_NODE)) {
                return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
            }

            // When nodes are possible, the posture follows the context item's, and reading the
            // item consumes nothing.
            return new PostureAndSweep(contextInfo.getContextItemPosture(), Sweep.MOTIONLESS);
        }
    }
}
