// Stand-in for the base engine's ExtensionFunctionFactory: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public interface ExtensionFunctionFactory
	{
	}
}
