// Stand-in for the base engine's Numberer_frBE: the members that the files call or override.
namespace net.sf.saxon.option.local
{
	public class Numberer_frBE : java.lang.Object
	{
	}
}
