// Stand-in for the base engine's NodeFactory: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public interface NodeFactory
	{
	}
}
