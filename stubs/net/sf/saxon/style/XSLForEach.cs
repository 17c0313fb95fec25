// Stand-in for the base engine's XSLForEach: the style element of that instruction.
namespace net.sf.saxon.style
{
	public class XSLForEach : StyleElement
	{
	}
}
