// Stand-in for the base engine's Declaration: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public class Declaration : java.lang.Object
	{
	}
}
