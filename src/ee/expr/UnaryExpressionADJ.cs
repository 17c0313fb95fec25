/*
 * Base for adjuncts of single-operand expressions. It keeps the base expression and, built in the
 * constructor, the base's adjunct. Preconditions pass straight through to the base. The
 * optimisation, unification and interpolation methods each copy the wrapped expression with a new
 * RebindingMap and set the transformed base on that copy. The original expression is left
 * unchanged.
 */
namespace com.weldelia.ee.expr
{
    public class UnaryExpressionADJ : ExpressionADJ
    {
        internal net.sf.saxon.expr.Expression @base;
        internal ExpressionADJ baseADJ;
        public UnaryExpressionADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
            net.sf.saxon.expr.UnaryExpression unaryExpression = (net.sf.saxon.expr.UnaryExpression)e;
            this.@base = unaryExpression.getBaseExpression();
            // Creating the base adjunct here builds adjuncts for the whole operand subtree as each
            // unary adjunct is made.
            this.baseADJ = com.weldelia.ee.pattern.Adjunct.getExpressionAdjunct(this.@base);
        }
        public override java.util.Set getPreconditions(com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
        {
            return this.baseADJ.getPreconditions(patternOptimization);
        }
        public override net.sf.saxon.expr.Expression optimizeForContextType(net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
        {
            // The copy is needed because setBaseExpression changes the expression it is called on.
            // Without it, optimising would alter this.expr, which later rewrites still use.
            net.sf.saxon.expr.UnaryExpression unaryExpression = (net.sf.saxon.expr.UnaryExpression)this.expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
            unaryExpression.setBaseExpression(this.baseADJ.optimizeForContextType(contextItemType));
            return unaryExpression;
        }
        public override net.sf.saxon.expr.Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
        {
            // Both sides must be the same adjunct class, which also makes the cast to
            // UnaryExpressionADJ below succeed.
            if (this.sameClass(source))
            {
                net.sf.saxon.expr.Expression expression = this.baseADJ.unify(((UnaryExpressionADJ)source).baseADJ, rc);
                // A null from the base means the operands did not unify, and the whole expression
                // then fails with null.
                if (expression != null)
                {
                    net.sf.saxon.expr.UnaryExpression unaryExpression = (net.sf.saxon.expr.UnaryExpression)this.expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
                    unaryExpression.setBaseExpression(expression);
                    return unaryExpression;
                }
            }
            return null;
        }
        public override net.sf.saxon.expr.Expression interpolateVariables(com.weldelia.ee.optim.RewriteContext rc)
        {
            net.sf.saxon.expr.UnaryExpression unaryExpression = (net.sf.saxon.expr.UnaryExpression)this.expr.copy(new net.sf.saxon.expr.parser.RebindingMap());
            // The base is rebuilt with slot values from rc before it is placed into the copy.
            unaryExpression.setBaseExpression(this.baseADJ.interpolateVariables(rc));
            return unaryExpression;
        }
    }
}
