// Stand-in for the base engine's Procedure: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Procedure : java.lang.Object
	{
	}
}
