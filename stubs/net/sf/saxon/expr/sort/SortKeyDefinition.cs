// Stand-in for the base engine's SortKeyDefinition: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SortKeyDefinition : net.sf.saxon.expr.Expression
	{
		public virtual bool isSetContextForSortKey()
		{
			throw new net.sf.saxon.trans.XPathException("SortKeyDefinition.isSetContextForSortKey is not available in the engine stand-in");
		}
	}
}
