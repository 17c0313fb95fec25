// Stand-in for the base engine's PathExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class PathExpression : net.sf.saxon.expr.Expression
	{
		public PathExpression()
		{
		}

		public PathExpression(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1)
		{
		}

		public virtual net.sf.saxon.expr.Expression getFirstStep()
		{
			throw new net.sf.saxon.trans.XPathException("PathExpression.getFirstStep is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRemainingSteps()
		{
			throw new net.sf.saxon.trans.XPathException("PathExpression.getRemainingSteps is not available in the engine stand-in");
		}

		public virtual object tryToMakeAbsolute(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("PathExpression.tryToMakeAbsolute is not available in the engine stand-in");
		}
	}
}
