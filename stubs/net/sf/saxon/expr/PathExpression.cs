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
			this.firstStep = expression0;
			this.remainingSteps = expression1;
		}

		private net.sf.saxon.expr.Expression firstStep;

		private net.sf.saxon.expr.Expression remainingSteps;

		public virtual net.sf.saxon.expr.Expression getFirstStep()
		{
			return firstStep;
		}

		public virtual net.sf.saxon.expr.Expression getRemainingSteps()
		{
			return remainingSteps;
		}

		public virtual object tryToMakeAbsolute(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("PathExpression.tryToMakeAbsolute is not available in the engine stand-in");
		}
	}
}
