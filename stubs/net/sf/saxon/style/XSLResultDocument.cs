// Stand-in for the base engine's XSLResultDocument: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLResultDocument : java.lang.Object
	{
	}
}
