// Stand-in for the base engine's XSLChoose: the style element of that instruction.
namespace net.sf.saxon.style
{
	public class XSLChoose : StyleElement
	{
	}
}
