/*
 * Adapts a filter expression for pattern optimisation. Its preconditions come from the left
 * operand alone. It unifies only when the left operand is a variable reference that unifies with
 * the source, and the filter, after its variables are filled in, yields an item under early
 * evaluation.
 */
using System.Collections.Generic;

namespace com.weldelia.ee.expr
{
    public class FilterExpressionADJ : BinaryExpressionADJ
    {
        public FilterExpressionADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
        public override java.util.Set getPreconditions(com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
        {
            java.util.HashSet result = new java.util.HashSet();
            // Only the left operand's preconditions are collected, so the filter predicate adds
            // none.
            result.addAll((java.util.Collection) this.lhsADJ.getPreconditions(patternOptimization));
            return result;
        }
        public virtual net.sf.saxon.expr.Expression ZZunify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
        {
            if (this.lhsADJ is VariableReferenceADJ && this.lhsADJ.unify(source, rc) != null)
            {
                net.sf.saxon.expr.Expression expression = this.interpolateVariables(rc);
                try
                {
                    // An empty result, seen as a null item, rejects the match and returns null.
                    net.sf.saxon.om.Item item = expression.evaluateItem(rc.makeEarlyEvaluationContext());
                    if (item == null)
                        return null;
                }
                catch (net.sf.saxon.trans.XPathException ex)
                {
                    ex.printStackTrace();
                }
                return this.expr;
            }
            return null;
        }
    }
}
