// Stand-in for ICU's GregorianCalendar: a date set by year, month (0-based) and day, in UTC.
namespace com.ibm.icu.util
{
	public class GregorianCalendar : java.lang.Object
	{
		private global::System.DateTime time = global::System.DateTime.UtcNow;

		public GregorianCalendar(java.util.Locale locale)
		{
		}

		public virtual void set(int year, int month, int date)
		{
			time = new global::System.DateTime(year, 1, 1, 0, 0, 0, global::System.DateTimeKind.Utc).AddMonths(month).AddDays(date - 1);
		}

		public virtual java.util.Date getTime()
		{
			return new java.util.Date(new global::System.DateTimeOffset(time).ToUnixTimeMilliseconds());
		}
	}
}
