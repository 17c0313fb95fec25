// Stand-in for the base engine's ConditionalSorter: a document sorter applied only when a condition holds.
namespace net.sf.saxon.expr.sort
{
	public class ConditionalSorter : net.sf.saxon.expr.Expression
	{
		private readonly net.sf.saxon.expr.Expression condition;
		private readonly DocumentSorter documentSorter;

		public ConditionalSorter(net.sf.saxon.expr.Expression condition, DocumentSorter sorter)
		{
			this.condition = condition;
			this.documentSorter = sorter;
		}

		public virtual net.sf.saxon.expr.Expression getCondition()
		{
			return condition;
		}

		public virtual DocumentSorter getDocumentSorter()
		{
			return documentSorter;
		}
	}
}
