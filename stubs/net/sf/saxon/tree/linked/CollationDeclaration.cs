// Stand-in for the base engine's CollationDeclaration: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public interface CollationDeclaration
	{
	}
}
