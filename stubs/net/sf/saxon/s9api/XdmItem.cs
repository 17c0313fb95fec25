// Stand-in for the base engine's XdmItem (s9api): one item of an XDM value.
namespace net.sf.saxon.s9api
{
	public class XdmItem : XdmValue
	{
	}
}
