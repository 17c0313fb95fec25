using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.value;


namespace com.weldelia.ee.stream.adjunct
{
/// <summary>
/// Expression adjunct for a StreamingExpression which handles a variable or function parameter reference.
/// </summary>

public class VariableReferenceAdjunct : StreamingAdjunct
{

    public override net.sf.saxon.pattern.Pattern toStreamingPattern(net.sf.saxon.Configuration config)
    {
        return StreamingFunctionArgumentPattern.getInstance();
    }

    /// <summary>
    /// Classifies a variable or parameter reference by the kind of binding behind it; any binding
    /// not handled below is grounded and motionless.
    /// </summary>
    public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
    {
        VariableReference var = (VariableReference) getExpression();

        if (var is LocalVariableReference)
        {
            LocalBinding binding = (LocalBinding) var.getBinding();
            if (binding is LetExpression && ((LetExpression) binding).getSequence() is ContextItemExpression)
            {
                // streamability of "let $v := .": the rules are a bit murky, but let's assume
                // that if the context node is not available (e.g. in a predicate), then it's not available
                // here either
                ContextItemExpression cie = (ContextItemExpression)((LetExpression) binding).getSequence();
                // If the context item has no known posture, or it is roaming, the variable is
                // roaming too.
                if (Streamability.getPostureAndSweepIfKnown(cie) == null ||
                        Streamability.getPosture(cie) == Posture.ROAMING) {
                    return new PostureAndSweep(Posture.ROAMING, Sweep.MOTIONLESS);
                }
                // check whether the variable ref is in the scope of a repeatedly-executed
                // construct
                Expression ancestor = var;
                // Walks up from the reference to the let binding. If any step is an operand
                // evaluated repeatedly, the captured context item is grounded rather than
                // streamed.
                while (ancestor != binding) {
                    Expression parent = ancestor.getParentExpression();
                    java.util.Iterator operands = parent.operands().iterator();
                    while (operands.hasNext()) {
                        Operand o = (Operand) operands.next();
                        if (o.getChildExpression() == ancestor && o.isEvaluatedRepeatedly()) {
                            return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
                        }
                    }
                    ancestor = parent;
                }
                // Not inside a repeated construct, so the variable takes the streamability of "."
                // itself.
                return Streamability.getPostureAndSweepIfKnown(cie);
            }
            // check scope of parameter references in xsl:for-each-group
            if (binding is LocalVariableBinding) {
                Expression child = var;
                Expression parent = var.getParentExpression();
                bool repeated = false;
                // The flag stays set once a repeatedly-evaluated operand has been crossed. Only a
                // PatternThatSetsCurrent above that point which owns this binding makes the
                // reference grounded.
                while (parent != null) {
                    if (!repeated) {
                        java.util.Iterator operands = parent.operands().iterator();
                        while (operands.hasNext()) {
                            Operand o = (Operand) operands.next();
                            if (o.getChildExpression() == child && o.isEvaluatedRepeatedly()) {
                                repeated = true;
                            }
                        }
                    }
                    if (repeated && parent is PatternThatSetsCurrent && ((PatternThatSetsCurrent)parent).getCurrentBinding() == binding) {
                        return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
                    }
                    child = parent;
                    parent = child.getParentExpression();
                }
            }
            // For a function parameter, the result depends on the declared function streamability
            // and on whether the required type allows more than one item.
            if (binding is UserFunctionParameter) {
                FunctionStreamability fs = ((UserFunctionParameter)binding).getFunctionStreamability();
                if (fs == FunctionStreamability.UNCLASSIFIED) {
                    // An unclassified function leaves its parameters grounded, whatever the
                    // cardinality.
                    return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
                } else if (fs == FunctionStreamability.SHALLOW_DESCENT) {
                    // For a streamable category, a parameter that allows many items is not
                    // streamable. A single item is grounded under shallow descent and striding
                    // otherwise.
                    if (Cardinality.allowsMany(binding.getRequiredType().getCardinality())) {
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    } else {
                        return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
                    }
                } else if (fs == FunctionStreamability.DEEP_DESCENT) {
                    if (Cardinality.allowsMany(binding.getRequiredType().getCardinality())) {
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    } else {
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    }
                } else if (fs == FunctionStreamability.ASCENT) {
                    if (Cardinality.allowsMany(binding.getRequiredType().getCardinality())) {
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    } else {
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    }
                } else if (fs == FunctionStreamability.ABSORBING) {
                    if (Cardinality.allowsMany(binding.getRequiredType().getCardinality())) {
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    } else {
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    }
                } else if (fs == FunctionStreamability.INSPECTION) {
                    if (Cardinality.allowsMany(binding.getRequiredType().getCardinality())) {
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    } else {
                        return new PostureAndSweep(Posture.STRIDING, Sweep.MOTIONLESS);
                    }
                } else {
                    // A function streamability category not listed above leaves the parameter
                    // grounded.
                    return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
                }
            }
        }
                return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
    }
}

}
