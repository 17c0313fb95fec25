// Stand-in for the base engine's HomogeneityChecker: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class HomogeneityChecker : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("HomogeneityChecker.getBaseExpression is not available in the engine stand-in");
		}
	}
}
