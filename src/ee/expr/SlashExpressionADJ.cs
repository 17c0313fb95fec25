/*
 * Adapts a path expression whose preconditions come from one side. When the left operand is an
 * item checker they come from the right step, otherwise from the left operand.
 */
namespace com.weldelia.ee.expr
{
    public class SlashExpressionADJ : BinaryExpressionADJ
    {
        public SlashExpressionADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
        public override java.util.Set getPreconditions(com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
        {
            net.sf.saxon.expr.Expression expression = this.lhs;
            return expression is net.sf.saxon.expr.ItemChecker ? this.rhsADJ.getPreconditions(patternOptimization) : this.lhsADJ.getPreconditions(patternOptimization);
        }
    }
}
