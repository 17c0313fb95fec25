// Stand-in for the base engine's XSLUsePackage: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLUsePackage : net.sf.saxon.style.StyleElement
	{
	}
}
