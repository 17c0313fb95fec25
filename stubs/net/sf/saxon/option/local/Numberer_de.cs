// Stand-in for the base engine's Numberer_de: the members that the files call or override.
namespace net.sf.saxon.option.local
{
	public class Numberer_de : java.lang.Object
	{
	}
}
