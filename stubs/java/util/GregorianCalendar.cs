// Stand-in for the Java class library's java.util.GregorianCalendar: a point in time.
namespace java.util
{
	public class GregorianCalendar : java.lang.Object
	{
		private readonly global::System.DateTimeOffset time;

		public GregorianCalendar()
		{
			time = global::System.DateTimeOffset.UtcNow;
		}

		public GregorianCalendar(global::System.DateTimeOffset time)
		{
			this.time = time;
		}

		public virtual Date getTime()
		{
			return new Date(time.ToUnixTimeMilliseconds());
		}
	}
}
