// Stand-in for the base engine's Numberer_it: the members that the files call or override.
namespace net.sf.saxon.option.local
{
	public class Numberer_it : java.lang.Object
	{
	}
}
