// Stand-in for the base engine's AdjacentTextNodeMerger: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AdjacentTextNodeMerger : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AdjacentTextNodeMerger.getBaseExpression is not available in the engine stand-in");
		}

		public static bool isTextNode(net.sf.saxon.om.Item item0)
		{
			throw new net.sf.saxon.trans.XPathException("AdjacentTextNodeMerger.isTextNode is not available in the engine stand-in");
		}
	}
}
