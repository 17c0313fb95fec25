// Stand-in for the base engine's Numberer_nlBE: the members that the files call or override.
namespace net.sf.saxon.option.local
{
	public class Numberer_nlBE : java.lang.Object
	{
	}
}
