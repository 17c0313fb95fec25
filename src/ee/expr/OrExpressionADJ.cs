using System.Collections.Generic;

namespace com.weldelia.ee.expr
{
    public class OrExpressionADJ : BooleanExpressionADJ
    {
        public OrExpressionADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
        public override java.util.Set getPreconditions(com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
        {
            // A condition is certain for an "or" only if both branches require it; the rest
            // survive only as a disjunction.
            java.util.Set set1 = this.lhsADJ.getPreconditions(patternOptimization);
            java.util.Set set2 = this.rhsADJ.getPreconditions(patternOptimization);
            // Example: lhs needs {A, B}, rhs needs {A, C}; the result is {A, B or C}.
            java.util.Set definiteConditions = com.weldelia.ee.pattern.preconditions.RealPreconditions.intersect(set1, set2);
            net.sf.saxon.expr.Expression expression1 = net.sf.saxon.expr.AndExpression.distribute(com.weldelia.ee.pattern.preconditions.RealPreconditions.except(set1, definiteConditions));
            net.sf.saxon.expr.Expression expression2 = net.sf.saxon.expr.AndExpression.distribute(com.weldelia.ee.pattern.preconditions.RealPreconditions.except(set2, definiteConditions));

            java.util.Set result = new java.util.HashSet();
            result.addAll(definiteConditions);
            // If either branch has no leftover conditions (distribute returns null), the
            // disjunction would be always true and is omitted.
            if (expression1 != null && expression2 != null)
                result.add(new net.sf.saxon.expr.OrExpression(expression1, expression2));
            return result;
        }
        /**
 * Process a list of index definitions, returning a list of {@link 
 * com.weldelia.ee.pattern.preconditions.IndexDefn.Indexation} of all the
 * definitions that are used somewhere in this expression
 * @param idfl List of index definitions
 * @return Set of indexations used in (or below) this expression
 */

        public override java.util.Set index(java.util.List idfl)
        {
            // Indexations from both branches are merged; a null set from a branch counts as empty.
            java.util.HashSet result = new java.util.HashSet();
            java.util.Set diSet1 = this.lhsADJ.index(idfl);
            java.util.Set diSet2 = this.rhsADJ.index(idfl);

            if (diSet1 != null)
                result.addAll(diSet1);
            if (diSet2 != null)
                result.addAll(diSet2);
            return result;
        }
        /**
         * Identify each variable assignment in this pattern that has a binding at
         * least one subexpression of the expression "source". Return the set of distinct binding sets:
         * a variable may be bound in one context to one value and in another context to another, in
         * which case we generate a set of alternative RewriteContext objects.
         * @param source Expression with which this expression has to unify
         * @param rc RewriteContext in use for the rewrite of this expression (containing
         * values of the variables in effect at this point)
         * @return Set of rewrite contexts, each containing a set of bindings for variables in this expression
         */

        public override java.util.Set unifyingBindings(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
        {
            java.util.HashSet result = new java.util.HashSet();
            // Each branch gets its own copy of the context so bindings made while matching one
            // branch cannot leak into the other.
            java.util.Set lhsBindings = this.lhsADJ.unifyingBindings(source, rc.copy());
            java.util.Set rhsBindings = this.rhsADJ.unifyingBindings(source, rc.copy());

            // Null means no match, distinct from an empty set; the "or" fails only if neither
            // branch matches.
            if (lhsBindings == null && rhsBindings == null)
                // It doesn't match - so there are no bindings
                return null;
            if (lhsBindings != null)
                result.addAll(lhsBindings);
            if (rhsBindings != null)
                result.addAll(rhsBindings);
            return result;
        }
    }
}
