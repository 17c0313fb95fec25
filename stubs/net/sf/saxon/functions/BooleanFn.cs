// Stand-in for the base engine's BooleanFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class BooleanFn : net.sf.saxon.expr.Expression
	{
	}
}
