// Stand-in for the base engine's Feature: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class Feature : java.lang.Object
	{
		private static readonly java.util.HashMap byNameMap = new java.util.HashMap();

		public readonly string name;

		public readonly int code;

		public readonly object defaultValue;

		public static readonly Feature GENERATE_BYTE_CODE = new Feature("http://saxon.sf.net/feature/generateByteCode", 33, true, java.lang.Boolean.FALSE);

		public static readonly Feature THRESHOLD_FOR_COMPILING_TYPES = new Feature("http://saxon.sf.net/feature/thresholdForCompilingTypes", 76, false, null);

		public static readonly Feature TRACE_EXTERNAL_FUNCTIONS = new Feature("http://saxon.sf.net/feature/TRACE_EXTERNAL_FUNCTIONS", 201, true, java.lang.Boolean.FALSE);

		public static readonly Feature ALLOW_MULTITHREADING = new Feature("http://saxon.sf.net/feature/allow-multithreading", 202, true, java.lang.Boolean.TRUE);

		public static readonly Feature ALLOW_EXTERNAL_FUNCTIONS = new Feature("http://saxon.sf.net/feature/ALLOW_EXTERNAL_FUNCTIONS", 203, true, java.lang.Boolean.TRUE);

		public static readonly Feature MULTIPLE_SCHEMA_IMPORTS = new Feature("http://saxon.sf.net/feature/multipleSchemaImports", 204, true, java.lang.Boolean.FALSE);

		public static readonly Feature XSD_VERSION = new Feature("http://saxon.sf.net/feature/xsd-version", 205, false, "1.1");

		public static readonly Feature STRICT_STREAMABILITY = new Feature("http://saxon.sf.net/feature/STRICT_STREAMABILITY", 206, true, java.lang.Boolean.FALSE);

		public static readonly Feature ALLOW_OLD_JAVA_URI_FORMAT = new Feature("http://saxon.sf.net/feature/ALLOW_OLD_JAVA_URI_FORMAT", 207, true, java.lang.Boolean.FALSE);

		public static readonly Feature USE_XSI_SCHEMA_LOCATION = new Feature("http://saxon.sf.net/feature/USE_XSI_SCHEMA_LOCATION", 208, true, java.lang.Boolean.TRUE);

		public static readonly Feature SCHEMA_VALIDATION = new Feature("http://saxon.sf.net/feature/SCHEMA_VALIDATION", 209, false, null);

		public static readonly Feature OPTIMIZATION_LOGGING = new Feature("http://saxon.sf.net/feature/OPTIMIZATION_LOGGING", 210, true, java.lang.Boolean.FALSE);

		public static readonly Feature MULTITHREADING = new Feature("http://saxon.sf.net/feature/MULTITHREADING", 211, true, java.lang.Boolean.FALSE);

		public static readonly Feature LICENSE_FILE_LOCATION = new Feature("http://saxon.sf.net/feature/LICENSE_FILE_LOCATION", 212, false, null);

		public static readonly Feature IMPLICIT_STREAMABLE_FUNCTION = new Feature("http://saxon.sf.net/feature/IMPLICIT_STREAMABLE_FUNCTION", 213, true, java.lang.Boolean.FALSE);

		public static readonly Feature IMPLICIT_SCHEMA_IMPORTS = new Feature("http://saxon.sf.net/feature/IMPLICIT_SCHEMA_IMPORTS", 214, true, java.lang.Boolean.FALSE);

		public static readonly Feature IGNORE_SAX_SOURCE_PARSER = new Feature("http://saxon.sf.net/feature/IGNORE_SAX_SOURCE_PARSER", 215, true, java.lang.Boolean.FALSE);

		public static readonly Feature DISPLAY_BYTE_CODE = new Feature("http://saxon.sf.net/feature/displayByteCode", 216, true, java.lang.Boolean.FALSE);

		public static readonly Feature DEBUG_BYTE_CODE = new Feature("http://saxon.sf.net/feature/debugByteCode", 221, true, java.lang.Boolean.FALSE);

		public static readonly Feature DEBUG_BYTE_CODE_DIR = new Feature("http://saxon.sf.net/feature/debugByteCodeDir", 16, false, null);

		public static readonly Feature DISABLE_DELETE_ON_EXIT = new Feature("http://saxon.sf.net/feature/DISABLE_DELETE_ON_EXIT", 217, true, java.lang.Boolean.FALSE);

		public static readonly Feature ASSERTIONS_CAN_SEE_COMMENTS = new Feature("http://saxon.sf.net/feature/ASSERTIONS_CAN_SEE_COMMENTS", 218, true, java.lang.Boolean.FALSE);

		public static readonly Feature STREAMABILITY = new Feature("http://saxon.sf.net/feature/STREAMABILITY", 68, false, "standard");

		public static readonly Feature STREAMING_FALLBACK = new Feature("http://saxon.sf.net/feature/STREAMING_FALLBACK", 220, true, java.lang.Boolean.FALSE);

		public static readonly Feature TIMING = new Feature("http://saxon.sf.net/feature/TIMING", 222, true, java.lang.Boolean.FALSE);

		public static readonly Feature TRACE_LISTENER = new Feature(FeatureKeys.TRACE_LISTENER, 223, false, null);

		public Feature(string name, int code, bool isBoolean, object defaultValue)
		{
			this.name = name;
			this.code = code;
			this.defaultValue = defaultValue;
			byNameMap.put(name, this);
			if (isBoolean)
			{
				net.sf.saxon.Configuration.booleanFeatures.add(this);
			}
		}

		public static Feature byName(string name)
		{
			return (Feature)byNameMap.get(name);
		}

		public static net.sf.saxon.lib.Feature ejg;

		public static net.sf.saxon.lib.Feature ema;

		public static net.sf.saxon.lib.Feature enx;
	}
}
