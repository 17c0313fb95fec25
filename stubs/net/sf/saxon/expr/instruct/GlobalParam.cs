// Stand-in for the base engine's GlobalParam: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class GlobalParam : net.sf.saxon.expr.instruct.GlobalVariable, net.sf.saxon.expr.parser.Location
	{
	}
}
