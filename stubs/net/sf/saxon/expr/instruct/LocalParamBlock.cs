// Stand-in for the base engine's LocalParamBlock: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class LocalParamBlock : net.sf.saxon.expr.Expression
	{
	}
}
