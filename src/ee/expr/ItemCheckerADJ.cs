/*
 * Adapts an item-type check so that rewriting looks through it. Unification and the important
 * expression both come from the checked base expression.
 */
using System;

namespace com.weldelia.ee.expr
{
    public class ItemCheckerADJ : UnaryExpressionADJ
    {
        public ItemCheckerADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
        public override net.sf.saxon.expr.Expression optimizeForContextType(net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
        {
            if (this.@base is net.sf.saxon.expr.ContextItemExpression)
            {
                net.sf.saxon.type.ItemType source = (net.sf.saxon.type.ItemType)this.expr.getItemType();
                net.sf.saxon.type.ItemType target = contextItemType.getItemType();
                // The check is redundant when its static item type equals the context item type,
                // or when it checks for any node and the context is a node type. In that case the
                // bare context item expression is returned without the check.
                if (object.Equals(source, target) || object.Equals(source, net.sf.saxon.type.Type.NODE_TYPE) && net.sf.saxon.type.Type.isNodeType(target))
                    return this.@base;
            }
            return this.expr;
        }
        public override net.sf.saxon.expr.Expression unify(ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
        {
            return this.baseADJ.unify(source, rc);
        }
        public override ExpressionADJ important()
        {
            return this.baseADJ.important();
        }
    }
}
