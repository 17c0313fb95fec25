// Stand-in for the base engine's DocumentSorter: puts the nodes of its operand in document order.
namespace net.sf.saxon.expr.sort
{
	public class DocumentSorter : net.sf.saxon.expr.UnaryExpression
	{
		public DocumentSorter(net.sf.saxon.expr.Expression @base) : base(@base)
		{
		}

		public virtual net.sf.saxon.expr.sort.ItemOrderComparer getComparer()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentSorter.getComparer is not available in the engine stand-in");
		}
	}
}
