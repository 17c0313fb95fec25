// Stand-in for the base engine's TinyElementImpl: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyElementImpl : java.lang.Object
	{
	}
}
