// Stand-in for the base engine's DateValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class DateValue : net.sf.saxon.value.CalendarValue
	{
		public DateValue()
		{
		}

		private readonly global::System.DateTimeOffset date;

		public DateValue(global::java.lang.CharSequence charSequence0)
		{
			string text = charSequence0.toString().Trim();
			// Uses a lenient .NET parse that accepts strings xs:date rejects, such as ones with a
			// time part.
			if (!global::System.DateTimeOffset.TryParse(text, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.AssumeUniversal, out date))
			{
				throw new net.sf.saxon.trans.XPathException("Invalid date " + text, "FORG0001");
			}
		}

		public virtual global::java.util.GregorianCalendar getCalendar()
		{
			return new global::java.util.GregorianCalendar(date);
		}

		public virtual net.sf.saxon.value.DayTimeDurationValue subtract(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("DateValue.subtract is not available in the engine stand-in");
		}
	}
}
