// Stand-in for the base engine's XSLModuleRoot: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLModuleRoot : java.lang.Object
	{
	}
}
