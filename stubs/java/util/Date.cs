// Stand-in for the Java class library's java.util.Date: an instant in milliseconds since 1970.
namespace java.util
{
	public class Date : global::java.lang.Object
	{
		private readonly long time;

		public Date() : this(global::System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
		{
		}

		public Date(long time)
		{
			this.time = time;
		}

		public virtual long getTime()
		{
			return time;
		}

		public override bool equals(object obj)
		{
			return obj is Date && ((Date)obj).time == time;
		}

		public override int hashCode()
		{
			return (int)(time ^ (time >> 32));
		}
	}
}
