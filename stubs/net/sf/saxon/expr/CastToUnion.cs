// Stand-in for the base engine's CastToUnion: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CastToUnion : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		private bool allowEmpty;

		public CastToUnion()
		{
		}

		/// <summary>
		/// The target type is dropped, so getTargetType cannot return it; Saxon keeps it.
		/// </summary>
		public CastToUnion(net.sf.saxon.expr.Expression expression0, global::javax.xml.transform.SourceLocator userUnionType1, bool arg2)
		{
			this.baseExpression = expression0;
			this.allowEmpty = arg2;
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("CastToUnion.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UnionType getTargetType()
		{
			throw new net.sf.saxon.trans.XPathException("CastToUnion.getTargetType is not available in the engine stand-in");
		}

		public virtual bool isAllowEmpty()
		{
			return allowEmpty;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public static net.sf.saxon.om.AtomicSequence cast(net.sf.saxon.value.AtomicValue value, net.sf.saxon.type.UnionType targetType, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules)
		{
			throw new net.sf.saxon.trans.XPathException("CastToUnion.cast is not available in the engine stand-in");
		}
	}
}
