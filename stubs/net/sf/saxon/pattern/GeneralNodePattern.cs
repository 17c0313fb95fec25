// Stand-in for the base engine's GeneralNodePattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class GeneralNodePattern : net.sf.saxon.pattern.Pattern
	{
		public virtual net.sf.saxon.expr.Expression getEquivalentExpr()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralNodePattern.getEquivalentExpr is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.NodeTest getItemType()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralNodePattern.getItemType is not available in the engine stand-in");
		}
	}
}
