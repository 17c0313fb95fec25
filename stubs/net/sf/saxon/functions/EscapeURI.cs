// Stand-in for the base engine's EscapeURI: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class EscapeURI : java.lang.Object
	{
		public static void checkPercentEncoding(string arg0)
		{
		}
	}
}
