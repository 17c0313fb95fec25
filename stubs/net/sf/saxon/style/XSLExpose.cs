// Stand-in for the base engine's XSLExpose: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLExpose : net.sf.saxon.style.StyleElement
	{
	}
}
