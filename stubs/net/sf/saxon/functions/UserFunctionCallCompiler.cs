// Stand-in for the base engine's UserFunctionCallCompiler: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class UserFunctionCallCompiler : java.lang.Object
	{
	}
}
