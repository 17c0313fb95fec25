// Stand-in for the Java class library's java.util.Calendar: a point in time with the process's time zone.
namespace java.util
{
	public class Calendar : java.lang.Object
	{
		public const int ERA = 0;
		public const int YEAR = 1;
		public const int MONTH = 2;
		public const int DATE = 5;
		public const int DAY_OF_MONTH = 5;
		public const int HOUR_OF_DAY = 11;
		public const int MINUTE = 12;
		public const int SECOND = 13;
		public const int MILLISECOND = 14;
		public const int ZONE_OFFSET = 15;
		public const int DST_OFFSET = 16;

		private long millis;

		protected Calendar()
		{
			millis = global::System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public static Calendar getInstance()
		{
			return new Calendar();
		}

		public virtual long getTimeInMillis()
		{
			return millis;
		}

		public virtual void setTimeInMillis(long millis)
		{
			this.millis = millis;
		}

		// The local date and time of this instant, with its offset.
		public virtual global::System.DateTimeOffset toDateTimeOffset()
		{
			return global::System.TimeZoneInfo.ConvertTime(global::System.DateTimeOffset.FromUnixTimeMilliseconds(millis), global::System.TimeZoneInfo.Local);
		}

		public virtual int get(int field)
		{
			global::System.DateTimeOffset t = toDateTimeOffset();
			switch (field)
			{
				case ERA:
					return 1;
				case YEAR:
					return t.Year;
				case MONTH:
					return t.Month - 1;
				case DATE:
					return t.Day;
				case HOUR_OF_DAY:
					return t.Hour;
				case MINUTE:
					return t.Minute;
				case SECOND:
					return t.Second;
				case MILLISECOND:
					return t.Millisecond;
				case ZONE_OFFSET:
					return (int)global::System.TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds;
				case DST_OFFSET:
					return (int)(t.Offset - global::System.TimeZoneInfo.Local.BaseUtcOffset).TotalMilliseconds;
				default:
					// Any field not listed here throws, even ones Java supports, such as day of
					// week.
					throw new java.lang.ArrayIndexOutOfBoundsException("Index " + field + " out of bounds");
			}
		}
	}
}
