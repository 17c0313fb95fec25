// Stand-in for the base engine's LastItemExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class LastItemExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("LastItemExpression.getBaseExpression is not available in the engine stand-in");
		}
	}
}
