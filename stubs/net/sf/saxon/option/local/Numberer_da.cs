// Stand-in for the base engine's Numberer_da: the members that the files call or override.
namespace net.sf.saxon.option.local
{
	public class Numberer_da : java.lang.Object
	{
	}
}
