/*
 * Adapts a system function call for pattern rewriting. Two calls match when their target functions
 * have the same runtime class and the same arity. Their operands are then unified or bound
 * pairwise, and a new call is rebuilt from the function's local name. Calls to the one-argument
 * string() are looked through, both on a source being unified and when finding the important
 * expression. Rewriting optimises the call for the context type first, then tries each rewrite
 * definition in list order.
 */
using System;
using System.Collections.Generic;

namespace com.weldelia.ee.expr
{
    public class SystemFunctionCallADJ : ExpressionADJ
    {
        /// <summary>
        /// Set once in the constructor; every rebuild below reads the function name and static
        /// context from it.
        /// </summary>
        internal net.sf.saxon.expr.SystemFunctionCall sfc;
        public SystemFunctionCallADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
            this.sfc = (net.sf.saxon.expr.SystemFunctionCall)e;
        }
        public virtual net.sf.saxon.functions.SystemFunction getTargetFunction()
        {
            return this.sfc.getTargetFunction();
        }
        public virtual int getArity()
        {
            return this.sfc.getArity();
        }
        public virtual bool sameSignature(ExpressionADJ exp)
        {

            if (exp is SystemFunctionCallADJ)
            {
                SystemFunctionCallADJ functionCallAdj = (SystemFunctionCallADJ)exp;
                // Argument values are not compared, only the function class and the arity. For
                // example, two calls of the same function class with arity 2 share a signature
                // whatever their operands are.
                return object.Equals(this.getTargetFunction().GetType(), functionCallAdj.getTargetFunction().GetType()) && this.getArity() == functionCallAdj.getArity();
            }
            return false;
        }
        public virtual ExpressionADJ getArg(int i)
        {
            // Argument adjuncts are read by position from the inherited operand list.
            return (ExpressionADJ)this.operands.get(i);
        }
        public override net.sf.saxon.expr.Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
        {
            // If the signatures differ and the source is a one-argument string() call, its
            // argument is unified with this call instead. This recursion peels nested string()
            // calls one at a time.
            if (this.sameSignature(source))
            {
                net.sf.saxon.expr.Expression[] arguments = this.unifyOperands(source, rc);
                // A null array from operand unification rejects the match, so the method falls
                // through to return null.
                if (arguments != null)
                    return (net.sf.saxon.expr.Expression)net.sf.saxon.functions.SystemFunction.makeCall(((net.sf.saxon.expr.StaticFunctionCall)this.sfc).getFunctionName().getLocalPart(), this.sfc.getRetainedStaticContext(), arguments);
            }
            else if (source.isCallOn(typeof(net.sf.saxon.functions.String_1)))
                return this.unify(((SystemFunctionCallADJ)source).getArg(0), rc);
            return null;
        }
        public override net.sf.saxon.expr.Expression optimizeForContextType(net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
        {
            java.util.Collection optimized = this.optimizeOperandsForContextType(contextItemType);
            // A zero-length array passed to toArray yields a new array sized to the collection,
            // keeping operand order.
            net.sf.saxon.expr.Expression[] arguments = (net.sf.saxon.expr.Expression[])(object[])optimized.toArray(new net.sf.saxon.expr.Expression[0]);
            // The call is rebuilt from its local name and the original expression's retained
            // static context, so the new call resolves like the old one.
            return (net.sf.saxon.expr.Expression)net.sf.saxon.functions.SystemFunction.makeCall(this.sfc.getFunctionName().getLocalPart(), this.expr.getRetainedStaticContext(), arguments);
        }
        public override net.sf.saxon.expr.Expression evaluateAgainstBoolean(net.sf.saxon.expr.Expression t, com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
        {
            return com.weldelia.ee.pattern.preconditions.RealPreconditions.evaluatedFunction(this.expr, t, patternOptimization);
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
            // Unlike unify, no string() unwrapping happens here; a signature mismatch returns null
            // for no bindings.
            if (this.sameSignature(source))
            {
                java.util.Set bindings = this.unifyOperandBindings(source, rc);
                return bindings;
            }
            else
                return null;
        }
        public override net.sf.saxon.expr.Expression interpolateVariables(com.weldelia.ee.optim.RewriteContext rc)
        {
            net.sf.saxon.expr.Expression[] arguments = this.interpolateVariablesOperands(rc);
            net.sf.saxon.expr.Expression expression = (net.sf.saxon.expr.Expression)net.sf.saxon.functions.SystemFunction.makeCall(this.sfc.getFunctionName().getLocalPart(), this.sfc.getRetainedStaticContext(), arguments);
            return expression;
        }
        public override com.weldelia.ee.pattern.Adjunct processRewrites(com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
        {
            java.util.List rewrites = patternOptimization.rewriteDefnList;
            // With no rewrite definitions nothing is optimised and null signals no rewrite.
            if (rewrites.isEmpty())
                return null;
            // Matching runs on the form optimised for the context info in ci, not on the raw call.
            net.sf.saxon.expr.Expression expression = this.optimizeForContextType(ci);
            ExpressionADJ expressionAdjunct = com.weldelia.ee.pattern.Adjunct.getExpressionAdjunct(expression);
            java.util.Iterator iterator = rewrites.iterator();
            while (iterator.hasNext())
            {
                com.weldelia.ee.pattern.preconditions.RewriteDefn rewrite = (com.weldelia.ee.pattern.preconditions.RewriteDefn)iterator.next();
                net.sf.saxon.expr.Expression unified = rewrite.unify(expressionAdjunct);
                // The first definition that unifies wins, so the order of rewriteDefnList sets
                // priority; later definitions are not tried.
                if (unified != null)
                {
                    return com.weldelia.ee.pattern.Adjunct.getExpressionAdjunct(unified);
                }
            }
            return null;
        }

        public override ExpressionADJ important()
        {
            // A string() call's importance is that of its argument, found recursively, so
            // string(string(e)) reports e's important expression.
            if (this.isCallOn(typeof(net.sf.saxon.functions.String_1)))
                return this.getArg(0).important();
            return this;
        }
    }
}
