// Stand-in for the base engine's LiteralResultElement: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class LiteralResultElement : java.lang.Object
	{
	}
}
