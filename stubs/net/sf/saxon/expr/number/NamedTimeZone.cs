// Stand-in for the base engine's NamedTimeZone: the civil time of named regions, from the engine's
// time-zone tables.
namespace net.sf.saxon.expr.number
{
	public class NamedTimeZone : java.lang.Object
	{
		public static int civilTimeOffset(net.sf.saxon.value.DateTimeValue dateTime, string region)
		{
			throw new net.sf.saxon.trans.XPathException("NamedTimeZone.civilTimeOffset is not available in the engine stand-in");
		}

		public static global::java.lang.Boolean inSummerTime(net.sf.saxon.value.DateTimeValue dateTime, string region)
		{
			throw new net.sf.saxon.trans.XPathException("NamedTimeZone.inSummerTime is not available in the engine stand-in");
		}
	}
}
