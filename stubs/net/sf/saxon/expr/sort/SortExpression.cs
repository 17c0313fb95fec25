// Stand-in for the base engine's SortExpression: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SortExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SortExpression.getBaseExpression is not available in the engine stand-in");
		}

		public virtual object getBaseOperand()
		{
			throw new net.sf.saxon.trans.XPathException("SortExpression.getBaseOperand is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer[] getComparators()
		{
			throw new net.sf.saxon.trans.XPathException("SortExpression.getComparators is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.SortKeyDefinition getSortKeyDefinition(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SortExpression.getSortKeyDefinition is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.SortKeyDefinitionList getSortKeyDefinitionList()
		{
			throw new net.sf.saxon.trans.XPathException("SortExpression.getSortKeyDefinitionList is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.SortKeyDefinition[] getSortKeyDefinitions()
		{
			throw new net.sf.saxon.trans.XPathException("SortExpression.getSortKeyDefinitions is not available in the engine stand-in");
		}
	}
}
