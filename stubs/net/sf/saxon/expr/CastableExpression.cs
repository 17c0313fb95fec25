// Stand-in for the base engine's CastableExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CastableExpression : net.sf.saxon.expr.Expression
	{
		public virtual bool allowsEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("CastableExpression.allowsEmpty is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CastableExpression.getBaseExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.Converter getConverter()
		{
			throw new net.sf.saxon.trans.XPathException("CastableExpression.getConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("CastableExpression.getNamespaceResolver is not available in the engine stand-in");
		}

		/// <summary>
		/// Typed as object here; Saxon returns an AtomicType.
		/// </summary>
		public virtual object getTargetType()
		{
			throw new net.sf.saxon.trans.XPathException("CastableExpression.getTargetType is not available in the engine stand-in");
		}

		public virtual bool isOperandIsStringLiteral()
		{
			throw new net.sf.saxon.trans.XPathException("CastableExpression.isOperandIsStringLiteral is not available in the engine stand-in");
		}
	}
}
