// Stand-in for the base engine's UriCollection: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class UriCollection : java.lang.Object
	{
	}
}
