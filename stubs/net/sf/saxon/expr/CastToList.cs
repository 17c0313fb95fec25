// Stand-in for the base engine's CastToList: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CastToList : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CastToList.getBaseExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("CastToList.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ListType getTargetType()
		{
			throw new net.sf.saxon.trans.XPathException("CastToList.getTargetType is not available in the engine stand-in");
		}

		public virtual bool isAllowEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("CastToList.isAllowEmpty is not available in the engine stand-in");
		}
	}
}
