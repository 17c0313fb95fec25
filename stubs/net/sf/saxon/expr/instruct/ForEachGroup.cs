// Stand-in for the base engine's ForEachGroup: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ForEachGroup : net.sf.saxon.expr.Expression, net.sf.saxon.expr.ContextSwitchingExpression
	{
		public net.sf.saxon.lib.StringCollator Collation;

		public const int GROUP_ADJACENT = 1;

		public const int GROUP_BY = 2;

		public const int GROUP_ENDING = 3;

		public const int GROUP_STARTING = 4;

		public net.sf.saxon.expr.Expression GroupingKey;

		public virtual net.sf.saxon.expr.Expression getActionExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getActionExpression is not available in the engine stand-in");
		}

		public virtual int getAlgorithm()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getAlgorithm is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getAtomicComparer is not available in the engine stand-in");
		}

		public virtual global::java.net.URI getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.StringCollator getCollation()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getCollation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getCollationNameExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getCollationNameExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.LocalBinding getGroupBinding()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getGroupBinding is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getGroupingKey()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getGroupingKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.GroupIterator getGroupIterator(net.sf.saxon.expr.Literal literal0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getGroupIterator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.LocalBinding getKeyBinding()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getKeyBinding is not available in the engine stand-in");
		}

		public virtual bool getKeyItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getKeyItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getSelectExpression is not available in the engine stand-in");
		}

		public virtual object getSortKeyComparators()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getSortKeyComparators is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.SortKeyDefinitionList getSortKeyDefinitions()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.getSortKeyDefinitions is not available in the engine stand-in");
		}

		public virtual bool isComposite()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.isComposite is not available in the engine stand-in");
		}

		public virtual bool isInFork()
		{
			throw new net.sf.saxon.trans.XPathException("ForEachGroup.isInFork is not available in the engine stand-in");
		}
	}
}
