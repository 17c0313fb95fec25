// Stand-in for the base engine's ContextOriginator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface ContextOriginator
	{
	}
}
