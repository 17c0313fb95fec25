// Stand-in for the base engine's GeneralComparison20: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class GeneralComparison20 : net.sf.saxon.expr.Expression
	{
		public GeneralComparison20()
		{
		}

		public GeneralComparison20(net.sf.saxon.expr.Expression expression0, object arg1, object arg2)
		{
		}
	}
}
