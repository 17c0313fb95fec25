// Stand-in for ICU's SimpleDateFormat, for the month and day-name patterns (M and E fields), which
// it hands on to .NET's culture data.
namespace com.ibm.icu.text
{
	public class SimpleDateFormat : DateFormat
	{
		private readonly string pattern;

		private readonly global::System.Globalization.CultureInfo culture;

		public SimpleDateFormat(string pattern, java.util.Locale locale)
		{
			this.pattern = pattern;
			culture = global::System.Globalization.CultureInfo.GetCultureInfo(locale.toLanguageTag());
		}

		public override string format(java.util.Date date)
		{
			// Month and weekday are read in UTC; ICU uses the default time zone.
			global::System.DateTime dt = global::System.DateTimeOffset.FromUnixTimeMilliseconds(date.getTime()).UtcDateTime;
			global::System.Globalization.DateTimeFormatInfo dfi = culture.DateTimeFormat;
			switch (pattern)
			{
				case "MMMM":
					return dfi.GetMonthName(dt.Month);
				case "MMM":
					return dfi.GetAbbreviatedMonthName(dt.Month);
				case "MMMMM":
					return dfi.GetMonthName(dt.Month).Substring(0, 1);
				case "EEEE":
					return dfi.GetDayName(dt.DayOfWeek);
				case "EEE":
					return dfi.GetAbbreviatedDayName(dt.DayOfWeek);
				case "EEEEE":
					return dfi.GetDayName(dt.DayOfWeek).Substring(0, 1);
				case "EEEEEE":
					return dfi.GetShortestDayName(dt.DayOfWeek);
				default:
					throw new java.lang.IllegalArgumentException("Date pattern " + pattern + " is not handled by the stand-in");
			}
		}
	}
}
