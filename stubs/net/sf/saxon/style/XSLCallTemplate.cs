// Stand-in for the base engine's XSLCallTemplate: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLCallTemplate : java.lang.Object
	{
	}
}
