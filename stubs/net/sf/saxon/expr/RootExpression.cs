// Stand-in for the base engine's RootExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class RootExpression : net.sf.saxon.expr.Expression
	{
		public bool ContextPossiblyUndefined;

		public virtual bool isContextPossiblyUndefined()
		{
			return ContextPossiblyUndefined;
		}
	}
}
