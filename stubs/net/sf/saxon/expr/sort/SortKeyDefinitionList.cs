// Stand-in for the base engine's SortKeyDefinitionList: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SortKeyDefinitionList : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.sort.SortKeyDefinition getSortKeyDefinition(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SortKeyDefinitionList.getSortKeyDefinition is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iterator()
		{
			throw new net.sf.saxon.trans.XPathException("SortKeyDefinitionList.iterator is not available in the engine stand-in");
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("SortKeyDefinitionList.size is not available in the engine stand-in");
		}
	}
}
