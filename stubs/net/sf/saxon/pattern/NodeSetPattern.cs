// Stand-in for the base engine's NodeSetPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class NodeSetPattern : net.sf.saxon.pattern.Pattern
	{
		public virtual net.sf.saxon.expr.Expression getSelectionExpression()
		{
			throw new net.sf.saxon.trans.XPathException("NodeSetPattern.getSelectionExpression is not available in the engine stand-in");
		}
	}
}
