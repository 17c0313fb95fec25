// Stand-in for the base engine's NegateExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class NegateExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("NegateExpression.getBaseExpression is not available in the engine stand-in");
		}

		public virtual bool isBackwardsCompatible()
		{
			throw new net.sf.saxon.trans.XPathException("NegateExpression.isBackwardsCompatible is not available in the engine stand-in");
		}
	}
}
