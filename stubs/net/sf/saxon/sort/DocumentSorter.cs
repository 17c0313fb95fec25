// Stand-in for the base engine's DocumentSorter: the members that the files call or override.
namespace net.sf.saxon.sort
{
	public class DocumentSorter : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		public DocumentSorter()
		{
		}

		public DocumentSorter(net.sf.saxon.expr.Expression expression0)
		{
			this.baseExpression = expression0;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}
	}
}
