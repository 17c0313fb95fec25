// Stand-in for the base engine's CastExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	/// <summary>
	/// Every member throws here, where Saxon returns the cast's operand, converter and target type.
	/// </summary>
	public class CastExpression : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CastExpression.getBaseExpression is not available in the engine stand-in");
		}

		public override int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("CastExpression.getCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.Converter getConverter()
		{
			throw new net.sf.saxon.trans.XPathException("CastExpression.getConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("CastExpression.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.AtomicType getTargetType()
		{
			throw new net.sf.saxon.trans.XPathException("CastExpression.getTargetType is not available in the engine stand-in");
		}
	}
}
