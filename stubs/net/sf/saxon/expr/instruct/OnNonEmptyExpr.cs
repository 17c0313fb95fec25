// Stand-in for the base engine's OnNonEmptyExpr: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class OnNonEmptyExpr : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("OnNonEmptyExpr.iterate is not available in the engine stand-in");
		}
	}
}
