// Stand-in for the base engine's NamedTimeZone: the members that the files call or override.
namespace net.sf.saxon.number
{
	public class NamedTimeZone : java.lang.Object
	{
		public static int civilTimeOffset(net.sf.saxon.value.DateTimeValue dateTimeValue0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("NamedTimeZone.civilTimeOffset is not available in the engine stand-in");
		}

		public static global::java.lang.Boolean inSummerTime(net.sf.saxon.value.DateTimeValue dateTimeValue0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("NamedTimeZone.inSummerTime is not available in the engine stand-in");
		}
	}
}
