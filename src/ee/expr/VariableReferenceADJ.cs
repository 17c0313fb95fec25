namespace com.weldelia.ee.expr
{
    /// <summary>
    /// Adjunct for a local variable in a rewrite template; the variable's slot number indexes the
    /// bindings in RewriteContext.
    /// </summary>
    public class VariableReferenceADJ : ExpressionADJ
    {
        internal int slotNo;
        public VariableReferenceADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
            this.slotNo = ((net.sf.saxon.expr.LocalVariableReference)e).getBinding().getLocalSlotNumber();
        }

        // * Unify an expression with this one - given this expression as a sample of a class of
        // * expressions we want to match
// * @param source an expression to be unified with this one
// * @param rc The RewriteContext associated with this rewrite attempt. May or may not
// * yet have a value for the variable expression that classifies this expression
// * @return the unified expression, or null if the attempt to unify has failed

        public override net.sf.saxon.expr.Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
        {
            // The first match binds the slot; later matches leave an existing binding unchanged
            // and never check it against the new source.
            if (rc.slots[this.slotNo] == null)
                rc.slots[this.slotNo] = source.expr;
            // Returns the variable reference itself, not the bound value, so callers interpolate
            // afterwards.
            return this.expr;
        }
        public override net.sf.saxon.expr.Expression interpolateVariables(com.weldelia.ee.optim.RewriteContext rc)
        {
            // A fresh copy is returned each time so the bound expression can appear in several
            // places; the slot must already be bound.
            return (net.sf.saxon.expr.Expression)rc.slots[this.slotNo].copy(new net.sf.saxon.expr.parser.RebindingMap());
        }
    }
}
