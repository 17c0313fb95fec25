// Stand-in for the base engine's UTF16CharacterSet: the members that the files call or override.
namespace net.sf.saxon.serialize.charcode
{
	/// <summary>
	/// Every helper throws here, where Saxon computes each result from its arguments.
	/// </summary>
	public class UTF16CharacterSet : java.lang.Object
	{
		public static int combinePair(int arg0, char arg1)
		{
			throw new net.sf.saxon.trans.XPathException("UTF16CharacterSet.combinePair is not available in the engine stand-in");
		}

		public static int firstInvalidChar(global::java.lang.CharSequence charSequence0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("UTF16CharacterSet.firstInvalidChar is not available in the engine stand-in");
		}

		public static bool isHighSurrogate(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("UTF16CharacterSet.isHighSurrogate is not available in the engine stand-in");
		}

		public static bool isLowSurrogate(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("UTF16CharacterSet.isLowSurrogate is not available in the engine stand-in");
		}

		public static bool isSurrogate(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("UTF16CharacterSet.isSurrogate is not available in the engine stand-in");
		}
	}
}
