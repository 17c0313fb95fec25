// Stand-in for the base engine's GeneralPositionalPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class GeneralPositionalPattern : net.sf.saxon.pattern.Pattern
	{
		public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralPositionalPattern.getNodeTest is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getPositionExpr()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralPositionalPattern.getPositionExpr is not available in the engine stand-in");
		}
	}
}
