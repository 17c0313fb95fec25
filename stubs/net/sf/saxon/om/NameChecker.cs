// Stand-in for the base engine's NameChecker: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NameChecker : net.sf.saxon.lib.ConversionRules
	{
		public static string[] getQNameParts(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("NameChecker.getQNameParts is not available in the engine stand-in");
		}

		public virtual bool isValidChar(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NameChecker.isValidChar is not available in the engine stand-in");
		}

		public static bool isValidNCName(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("NameChecker.isValidNCName is not available in the engine stand-in");
		}

		public static bool isValidNmtoken(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NameChecker.isValidNmtoken is not available in the engine stand-in");
		}
	}
}
