// Stand-in for the base engine's OnEmptyExpr: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class OnEmptyExpr : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("OnEmptyExpr.iterate is not available in the engine stand-in");
		}
	}
}
