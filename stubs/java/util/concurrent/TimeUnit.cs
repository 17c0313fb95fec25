// Stand-in for the Java class library's java.util.concurrent.TimeUnit.
namespace java.util.concurrent
{
	public sealed class TimeUnit : java.lang.Enum
	{
		public static readonly TimeUnit NANOSECONDS = new TimeUnit("NANOSECONDS", 0, 1L);
		public static readonly TimeUnit MICROSECONDS = new TimeUnit("MICROSECONDS", 1, 1000L);
		public static readonly TimeUnit MILLISECONDS = new TimeUnit("MILLISECONDS", 2, 1000000L);
		public static readonly TimeUnit SECONDS = new TimeUnit("SECONDS", 3, 1000000000L);
		public static readonly TimeUnit MINUTES = new TimeUnit("MINUTES", 4, 60000000000L);
		public static readonly TimeUnit HOURS = new TimeUnit("HOURS", 5, 3600000000000L);
		public static readonly TimeUnit DAYS = new TimeUnit("DAYS", 6, 86400000000000L);

		private readonly long nanos;

		private TimeUnit(string name, int ordinal, long nanos) : base(name, ordinal)
		{
			this.nanos = nanos;
		}

		private long convert(long duration, long targetNanos)
		{
			global::System.Numerics.BigInteger v = (global::System.Numerics.BigInteger)duration * nanos / targetNanos;
			return v > long.MaxValue ? long.MaxValue : v < long.MinValue ? long.MinValue : (long)v;
		}

		public long toNanos(long duration)
		{
			return convert(duration, 1L);
		}

		public long toMillis(long duration)
		{
			return convert(duration, 1000000L);
		}

		public long toSeconds(long duration)
		{
			return convert(duration, 1000000000L);
		}

		public void sleep(long duration)
		{
			// Java returns at once on a non-positive duration; here -1 ms sleeps forever and lower
			// values throw.
			global::System.Threading.Thread.Sleep(global::System.TimeSpan.FromMilliseconds(toMillis(duration)));
		}
	}
}
