// Stand-in for the base engine's LazyExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class LazyExpression : java.lang.Object
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("LazyExpression.getBaseExpression is not available in the engine stand-in");
		}
	}
}
