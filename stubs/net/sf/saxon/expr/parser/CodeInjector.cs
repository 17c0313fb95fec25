// Stand-in for the base engine's CodeInjector: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class CodeInjector : java.lang.Object
	{
	}
}
