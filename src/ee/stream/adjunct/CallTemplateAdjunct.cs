using java.util;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream.adjunct {
    public class CallTemplateAdjunct : StreamingAdjunct
    {

        /// <summary>Analyze an expression using the "push" streaming strategy</summary>
        /// 
        /// <param name="contextInfo">The static context item</param>
        /// <throws>XPathException </throws>
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
        {
            CallTemplate instr = (CallTemplate)getExpression();
            // Actual and tunnel parameters together form the operands judged by the general
            // streamability rules.
            List argList = new ArrayList(10);
            WithParam.gatherOperands(instr, instr.getActualParams(), argList);
            WithParam.gatherOperands(instr, instr.getTunnelParams(), argList);

            NamedTemplate t = (NamedTemplate)instr.getTarget().getActor();
            // A target that uses its focus, with a context item type that is not plain, makes the
            // context item an implicit argument of the call.
            if (!t.isAbsentFocus() && !t.getRequiredContextItemType().isPlainType())
            {
                ContextItemExpression var = new ContextItemExpression();
                ExpressionTool.copyLocationInfo(instr, var);
                // The synthetic context item operand takes the ABSORB role, so the call is judged as
                // if it consumed its focus.
                argList.@add(new Operand(instr, var, OperandRole.ABSORB));
            }
            // Streamability comes from the gathered parameters and the implicit context item, not
            // from the template body.
            return Streamability.generalStreamabilityRules(instr, argList, contextInfo, reasons);

        }
    }
}
