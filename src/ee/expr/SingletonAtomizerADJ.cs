/*
 * Wraps a singleton atomizer whose important expression is taken from its base, looking through
 * the atomization.
 */
namespace com.weldelia.ee.expr
{
    public class SingletonAtomizerADJ : UnaryExpressionADJ
    {
        public SingletonAtomizerADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
        public override ExpressionADJ important()
        {
            return this.baseADJ.important();
        }
    }
}
