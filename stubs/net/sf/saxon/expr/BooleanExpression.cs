// Stand-in for the base engine's BooleanExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class BooleanExpression : net.sf.saxon.expr.Expression
	{
		public BooleanExpression()
		{
		}

		public BooleanExpression(net.sf.saxon.expr.Expression expression0, int arg1, object arg2)
		{
		}

		public static void listAndComponents(net.sf.saxon.expr.Expression expression0, global::java.util.List list1)
		{
		}
	}
}
