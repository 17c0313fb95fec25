// Stand-in for the base engine's ArithmeticExpression10: the members that the files call or override.
namespace net.sf.saxon.expr.compat
{
	public class ArithmeticExpression10 : net.sf.saxon.expr.Expression
	{
		public ArithmeticExpression10()
		{
		}

		public ArithmeticExpression10(net.sf.saxon.expr.Expression expression0, int arg1, net.sf.saxon.expr.Expression expression2)
		{
		}
	}
}
