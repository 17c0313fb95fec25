// Stand-in for the base engine's GroupVariableReference: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class GroupVariableReference : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.instruct.ForEachGroup getControllingExpression()
		{
			throw new net.sf.saxon.trans.XPathException("GroupVariableReference.getControllingExpression is not available in the engine stand-in");
		}
	}
}
