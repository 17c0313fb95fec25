// Stand-in for the base engine's ContextMappingFunction: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface ContextMappingFunction
	{
	}
}
