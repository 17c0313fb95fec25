// Stand-in for the base engine's SimpleNodeConstructor: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class SimpleNodeConstructor : net.sf.saxon.expr.Expression
	{
		public net.sf.saxon.expr.Expression Select;

		public virtual net.sf.saxon.expr.Expression getSelect()
		{
			return Select;
		}

		public virtual net.sf.saxon.om.NodeName evaluateNodeName(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleNodeConstructor.evaluateNodeName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SimpleNodeConstructor.getContentExpression is not available in the engine stand-in");
		}
	}
}
