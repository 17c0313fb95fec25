// Stand-in for the base engine's FoldingFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class FoldingFunction : net.sf.saxon.functions.SystemFunction
	{
		public virtual net.sf.saxon.functions.Fold getFold(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.Sequence[] sequences1)
		{
			throw new net.sf.saxon.trans.XPathException("FoldingFunction.getFold is not available in the engine stand-in");
		}
	}
}
