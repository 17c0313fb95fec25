// Stand-in for the Java class library's java.sql.Date: an SQL date value.
namespace java.sql
{
	public class Date : global::java.lang.Object
	{
		private readonly global::System.DateTime value;

		public Date(global::System.DateTime value)
		{
			this.value = value.Date;
		}

		// Accepts only yyyy-[m]m-[d]d, as the Java method does.
		public static Date valueOf(string s)
		{
			string[] parts = s == null ? new string[0] : s.Split('-');
			int y, m, d;
			// February 30 throws here; Java rolls it into March.
			if (parts.Length != 3 || parts[0].Length != 4 || parts[1].Length < 1 || parts[1].Length > 2 || parts[2].Length < 1 || parts[2].Length > 2
				|| !int.TryParse(parts[0], out y) || !int.TryParse(parts[1], out m) || !int.TryParse(parts[2], out d)
				|| m < 1 || m > 12 || d < 1 || d > global::System.DateTime.DaysInMonth(y, m))
			{
				throw new global::java.lang.IllegalArgumentException();
			}
			return new Date(new global::System.DateTime(y, m, d));
		}

		public global::System.DateTime toDateTime()
		{
			return value;
		}

		public override string toString()
		{
			return value.ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
