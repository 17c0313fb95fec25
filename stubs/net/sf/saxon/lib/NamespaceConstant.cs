// Stand-in for the base engine's NamespaceConstant: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class NamespaceConstant : java.lang.Object
	{
		/// <summary>
		/// Null here, unlike Saxon, where it holds a fixed namespace URI.
		/// </summary>
		public static string ANONYMOUS;

		public const string ARRAY_FUNCTIONS = "http://www.w3.org/2005/xpath-functions/array";

		public const string CODEPOINT_COLLATION_URI = "http://www.w3.org/2005/xpath-functions/collation/codepoint";

		public const string JAVA_TYPE = "http://saxon.sf.net/java-type";

		public const string FN = "http://www.w3.org/2005/xpath-functions";

		public const string ERR = "http://www.w3.org/2005/xqt-errors";

		public const string MAP_FUNCTIONS = "http://www.w3.org/2005/xpath-functions/map";

		public const string NULL = "";

		public const string SAXON = "http://saxon.sf.net/";

		public const string SAXON_GENERATED_VARIABLE = SAXON + "generated-variable";

		public const string SCHEMA = "http://www.w3.org/2001/XMLSchema";

		public const string SCHEMA_INSTANCE = "http://www.w3.org/2001/XMLSchema-instance";

		public const string SCHEMA_VERSIONING = "http://www.w3.org/2007/XMLSchema-versioning";

		public const string XML = "http://www.w3.org/XML/1998/namespace";

		public const string XSLT = "http://www.w3.org/1999/XSL/Transform";

		/// <summary>
		/// Throws here; Saxon maps a known prefix to its URI, else null.
		/// </summary>
		public static string getUriForConventionalPrefix(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstant.getUriForConventionalPrefix is not available in the engine stand-in");
		}

		// The namespaces that the XSLT specification reserves.
		public static bool isReserved(string arg0)
		{
			return arg0 != null && (arg0 == XSLT || arg0 == FN || arg0 == XML || arg0 == SCHEMA || arg0 == SCHEMA_INSTANCE || arg0 == ERR || arg0 == MAP_FUNCTIONS || arg0 == ARRAY_FUNCTIONS || arg0 == "http://www.w3.org/2005/xpath-functions/math");
		}

		public static bool isReservedInQuery30(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstant.isReservedInQuery30 is not available in the engine stand-in");
		}

		public static bool isReservedInQuery31(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstant.isReservedInQuery31 is not available in the engine stand-in");
		}
	}
}
