namespace com.weldelia.ee.expr
{
    /// <summary>
    /// Adjunct for a single axis step applied to a left-hand expression.
    /// </summary>
    public class SimpleStepExpressionADJ : SlashExpressionADJ
    {
        public SimpleStepExpressionADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
        public override net.sf.saxon.expr.Expression optimizeForContextType(net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
        {
            net.sf.saxon.expr.Expression expression1 = this.lhsADJ.optimizeForContextType(contextItemType);
            // If the left side reduces to the context item, the step applies directly to the
            // context, so the right side alone is equivalent.
            if (expression1 is net.sf.saxon.expr.ContextItemExpression)
                return this.rhs;
            net.sf.saxon.expr.SimpleStepExpression step = new net.sf.saxon.expr.SimpleStepExpression(expression1, this.rhs);
            // The rebuilt step keeps the source location so diagnostics still point at the
            // original pattern.
            this.copyLocationInfo(step);
            return step;
        }

        /**
         * Find the expression that contributes to the result of the expression.
         * @return the expression that determines the result of this expression.
         */

        public override ExpressionADJ important()
        {
            // A leading item check on the left contributes nothing to the result, so the step
            // itself is what matters.
            if (this.lhs is net.sf.saxon.expr.ItemChecker)
                return this.rhsADJ;
            return this;
        }
    }
}
