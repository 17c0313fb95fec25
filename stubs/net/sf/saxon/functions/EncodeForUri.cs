// Stand-in for the base engine's EncodeForUri: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class EncodeForUri : java.lang.Object
	{
		public static void checkPercentEncoding(string arg0)
		{
		}
	}
}
