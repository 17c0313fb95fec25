// Stand-in for the base engine's CalendarValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class CalendarValue : net.sf.saxon.value.AtomicValue
	{
		public virtual bool hasTimezone()
		{
			throw new net.sf.saxon.trans.XPathException("CalendarValue.hasTimezone is not available in the engine stand-in");
		}
	}
}
