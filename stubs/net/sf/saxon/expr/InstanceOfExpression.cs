// Stand-in for the base engine's InstanceOfExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class InstanceOfExpression : net.sf.saxon.expr.Expression
	{
		public InstanceOfExpression()
		{
		}

		public InstanceOfExpression(net.sf.saxon.expr.ContextItemExpression contextItemExpression0, object arg1)
		{
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("InstanceOfExpression.getBaseExpression is not available in the engine stand-in");
		}

		public virtual int getRequiredCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("InstanceOfExpression.getRequiredCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getRequiredItemType()
		{
			throw new net.sf.saxon.trans.XPathException("InstanceOfExpression.getRequiredItemType is not available in the engine stand-in");
		}
	}
}
