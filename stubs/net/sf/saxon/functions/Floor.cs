// Stand-in for the base engine's Floor: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Floor : java.lang.Object
	{
	}
}
