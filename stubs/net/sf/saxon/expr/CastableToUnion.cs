// Stand-in for the base engine's CastableToUnion: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CastableToUnion : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		private bool allowEmpty;

		public CastableToUnion()
		{
		}

		/// <summary>
		/// The second argument is dropped here; Saxon keeps the target type.
		/// </summary>
		public CastableToUnion(net.sf.saxon.expr.Expression expression0, global::javax.xml.transform.SourceLocator userUnionType1, bool arg2)
		{
			this.baseExpression = expression0;
			this.allowEmpty = arg2;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("CastableToUnion.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UnionType getTargetType()
		{
			throw new net.sf.saxon.trans.XPathException("CastableToUnion.getTargetType is not available in the engine stand-in");
		}

		public virtual bool isAllowEmpty()
		{
			return allowEmpty;
		}
	}
}
