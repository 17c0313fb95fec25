// Stand-in for the base engine's GeneralComparison10: the members that the files call or override.
namespace net.sf.saxon.expr.compat
{
	public class GeneralComparison10 : net.sf.saxon.expr.Expression
	{
		public GeneralComparison10()
		{
		}

		public GeneralComparison10(net.sf.saxon.expr.Expression expression0, int arg1, net.sf.saxon.expr.Expression expression2)
		{
		}
	}
}
