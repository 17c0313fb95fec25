// Stand-in for the base engine's FirstItemExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class FirstItemExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("FirstItemExpression.getBaseExpression is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression makeFirstItemExpression(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("FirstItemExpression.makeFirstItemExpression is not available in the engine stand-in");
		}
	}
}
