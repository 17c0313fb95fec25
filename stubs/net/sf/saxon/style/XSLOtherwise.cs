// Stand-in for the base engine's XSLOtherwise: the style element of that instruction.
namespace net.sf.saxon.style
{
	public class XSLOtherwise : StyleElement
	{
	}
}
