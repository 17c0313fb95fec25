// Stand-in for the base engine's ReturnClausePush: the push-mode evaluation of the return clause
// of a FLWOR expression.
namespace net.sf.saxon.expr.flwor
{
	public class ReturnClausePush : net.sf.saxon.expr.flwor.TuplePush
	{
		private readonly net.sf.saxon.expr.Expression returnExpr;

		public ReturnClausePush(net.sf.saxon.expr.Expression returnExpr)
		{
			this.returnExpr = returnExpr;
		}
	}
}
