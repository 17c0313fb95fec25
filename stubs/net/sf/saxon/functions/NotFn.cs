// Stand-in for the base engine's NotFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class NotFn : net.sf.saxon.expr.Expression
	{
	}
}
