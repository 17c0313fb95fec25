// Stand-in for the base engine's UnparsedTextFunction: the members that the files call or override.
namespace net.sf.saxon.serialize.charcode
{
	public class UnparsedTextFunction : java.lang.Object
	{
		public static global::java.lang.CharSequence readFile(object arg0, global::java.io.Reader reader1)
		{
			throw new net.sf.saxon.trans.XPathException("UnparsedTextFunction.readFile is not available in the engine stand-in");
		}
	}
}
