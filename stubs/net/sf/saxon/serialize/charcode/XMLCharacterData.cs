// Stand-in for the base engine's XMLCharacterData: the members that the files call or override.
namespace net.sf.saxon.serialize.charcode
{
	public class XMLCharacterData : java.lang.Object
	{
		public static bool isValid11(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XMLCharacterData.isValid11 is not available in the engine stand-in");
		}
	}
}
