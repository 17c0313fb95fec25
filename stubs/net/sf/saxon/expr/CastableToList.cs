// Stand-in for the base engine's CastableToList: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CastableToList : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		private net.sf.saxon.type.ListType targetType;

		private bool allowEmpty;

		public CastableToList()
		{
		}

		public CastableToList(net.sf.saxon.expr.Expression expression0, net.sf.saxon.type.ListType listType1, bool arg2)
		{
			this.baseExpression = expression0;
			this.targetType = listType1;
			this.allowEmpty = arg2;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("CastableToList.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ListType getTargetType()
		{
			return targetType;
		}

		public virtual bool isAllowEmpty()
		{
			return allowEmpty;
		}
	}
}
