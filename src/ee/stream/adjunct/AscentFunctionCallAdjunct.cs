/*
 * Works out the streamability of a user function call whose first argument is only inspected. It
 * sets the usage of every operand, then applies the general streamability rules. If the sweep is
 * not motionless, or the posture is roaming, the result is roaming and free-ranging. If the
 * posture is grounded, the result is grounded and motionless. In every other case the function's
 * declared result type decides: if it may overlap nodes, the result is climbing, otherwise
 * grounded.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.oper;

namespace com.weldelia.ee.stream.adjunct {
    public class AscentFunctionCallAdjunct : StreamingAdjunct {
        /// <summary>
        /// Compared with the value returned by TypeHierarchy.relationship below; any other value is
        /// treated as a possible overlap with nodes.
        /// </summary>
        private const int DISJOINT = 4;

        public AscentFunctionCallAdjunct() { }

        public override PostureAndSweep computeStreamability(trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons) {
            // A null reasons list is replaced by a local one, so the adds below cannot fail, but
            // those messages never reach the caller.
            if(reasons == null) {
                reasons = new java.util.ArrayList();
            }

            UserFunctionCall call = (UserFunctionCall) getExpression();
            var function = call.getFunction();

            OperandArray operanda = call.getOperanda();
            operanda.getOperand(0).setUsage(OperandUsage.INSPECTION);

            // The loop starts at 1, so operand 0 keeps INSPECTION usage; each later operand takes
            // its usage from the declared type of the argument at the same position.
            for(int i = 1; i < operanda.getNumberOfOperands(); i++) {
                operanda.getOperand(i).setUsage(Operand.typeDeterminedUsage(
                    function.getArgumentType(i).getPrimaryType()));
            }

            PostureAndSweep pas = Streamability.generalStreamabilityRules(call, operanda, contextInfo, reasons);
            // The checks run in order. A non-motionless sweep is rejected even when the posture is
            // grounded, and it records a reason.
            if (pas.getSweep() != Sweep.MOTIONLESS) {
                reasons.add("The sweep of the function is not motionless");
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            if (pas.getPosture() == Posture.ROAMING) {
                reasons.add("The posture of the function is roaming");
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            if (pas.getPosture() == Posture.GROUNDED) {
                return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
            }

            net.sf.saxon.type.TypeHierarchy th = getConfiguration().getTypeHierarchy();
            // With a motionless, non-grounded result, the call is climbing if its result type can
            // hold nodes, and grounded only if that type is disjoint from every node.
            if(th.relationship(function.getResultType().getPrimaryType(), net.sf.saxon.pattern.AnyNodeTest.getInstance()) !=
                DISJOINT) {
                return new PostureAndSweep(Posture.CLIMBING, Sweep.MOTIONLESS);
            }
            else {
                return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
            }
        }

    }
}
