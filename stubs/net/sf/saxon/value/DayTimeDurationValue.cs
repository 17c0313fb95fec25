// Stand-in for the base engine's DayTimeDurationValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class DayTimeDurationValue : net.sf.saxon.value.DurationValue
	{
		public static net.sf.saxon.value.DayTimeDurationValue fromMilliseconds(long arg0)
		{
			throw new net.sf.saxon.trans.XPathException("DayTimeDurationValue.fromMilliseconds is not available in the engine stand-in");
		}

		public virtual int getLengthInSeconds()
		{
			throw new net.sf.saxon.trans.XPathException("DayTimeDurationValue.getLengthInSeconds is not available in the engine stand-in");
		}
	}
}
