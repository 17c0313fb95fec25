// Stand-in for the base engine's SingularityPull: the tuple stream that starts a FLWOR expression
// in pull mode.
namespace net.sf.saxon.expr.flwor
{
	public class SingularityPull : net.sf.saxon.expr.flwor.TuplePull
	{
		public SingularityPull()
		{
		}
	}
}
