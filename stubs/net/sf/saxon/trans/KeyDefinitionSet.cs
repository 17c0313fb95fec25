// Stand-in for the base engine's KeyDefinitionSet: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class KeyDefinitionSet : java.lang.Object
	{
	}
}
