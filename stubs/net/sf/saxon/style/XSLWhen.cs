// Stand-in for the base engine's XSLWhen: the style element of that instruction.
namespace net.sf.saxon.style
{
	public class XSLWhen : StyleElement
	{
	}
}
