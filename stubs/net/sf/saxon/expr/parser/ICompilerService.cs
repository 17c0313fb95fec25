// Stand-in for the base engine's ICompilerService: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ICompilerService : java.lang.Object
	{
	}
}
