// Stand-in for the base engine's FunctionStreamability: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class FunctionStreamability : java.lang.Object
	{
		/// <summary>
		/// All null here, unlike the constants of Saxon's enum.
		/// </summary>
		public static net.sf.saxon.trans.FunctionStreamability ABSORBING;

		public static net.sf.saxon.trans.FunctionStreamability ASCENT;

		public static net.sf.saxon.trans.FunctionStreamability DEEP_CONSUMPTION;

		public static net.sf.saxon.trans.FunctionStreamability DEEP_DESCENT;

		public static net.sf.saxon.trans.FunctionStreamability FILTER;

		public static net.sf.saxon.trans.FunctionStreamability FREE_RANGING_CONSUMPTION;

		public static net.sf.saxon.trans.FunctionStreamability INSPECTION;

		public static net.sf.saxon.trans.FunctionStreamability SHALLOW_CONSUMPTION;

		public static net.sf.saxon.trans.FunctionStreamability SHALLOW_DESCENT;

		public static net.sf.saxon.trans.FunctionStreamability UNCLASSIFIED;

		public virtual bool isStreaming()
		{
			throw new net.sf.saxon.trans.XPathException("FunctionStreamability.isStreaming is not available in the engine stand-in");
		}
	}
}
