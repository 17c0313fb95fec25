// Stand-in for the base engine's StreamingFunctionArgumentPattern: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class StreamingFunctionArgumentPattern : java.lang.Object
	{
		public static net.sf.saxon.pattern.Pattern getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("StreamingFunctionArgumentPattern.getInstance is not available in the engine stand-in");
		}
	}
}
