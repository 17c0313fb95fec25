/*
 * Wraps a string literal and keeps it cast in a field; any other expression kind fails the cast.
 */
namespace com.weldelia.ee.expr
{
    public class StringLiteralADJ : ExpressionADJ
    {
        internal net.sf.saxon.expr.StringLiteral sl;
        public StringLiteralADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
            this.sl = (net.sf.saxon.expr.StringLiteral)e;
        }
    }
}
