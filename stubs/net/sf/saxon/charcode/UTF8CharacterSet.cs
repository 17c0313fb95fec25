// Stand-in for the base engine's UTF8CharacterSet: the members that the files call or override.
namespace net.sf.saxon.charcode
{
	public class UTF8CharacterSet : java.lang.Object
	{
		public static int getUTF8Encoding(char arg0, char arg1, byte[] bytes2)
		{
			throw new net.sf.saxon.trans.XPathException("UTF8CharacterSet.getUTF8Encoding is not available in the engine stand-in");
		}
	}
}
