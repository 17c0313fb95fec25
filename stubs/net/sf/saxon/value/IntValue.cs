// Stand-in for the base engine's IntValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class IntValue : java.lang.Object
	{
	}
}
