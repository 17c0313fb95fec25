// Stand-in for the Java class library's java.util.concurrent.atomic.AtomicLong, over Interlocked.
namespace java.util.concurrent.atomic
{
	[global::System.Serializable]
	public class AtomicLong : java.lang.Number
	{
		private long value;

		public AtomicLong()
		{
		}

		public AtomicLong(long initial)
		{
			value = initial;
		}

		public long get()
		{
			return global::System.Threading.Interlocked.Read(ref value);
		}

		public void set(long v)
		{
			global::System.Threading.Interlocked.Exchange(ref value, v);
		}

		public long incrementAndGet()
		{
			return global::System.Threading.Interlocked.Increment(ref value);
		}

		public long decrementAndGet()
		{
			return global::System.Threading.Interlocked.Decrement(ref value);
		}

		public long getAndIncrement()
		{
			return global::System.Threading.Interlocked.Increment(ref value) - 1;
		}

		public long addAndGet(long delta)
		{
			return global::System.Threading.Interlocked.Add(ref value, delta);
		}

		public long getAndAdd(long delta)
		{
			return global::System.Threading.Interlocked.Add(ref value, delta) - delta;
		}

		public bool compareAndSet(long expect, long update)
		{
			return global::System.Threading.Interlocked.CompareExchange(ref value, update, expect) == expect;
		}

		public override int intValue()
		{
			return (int)get();
		}

		public override long longValue()
		{
			return get();
		}

		public override float floatValue()
		{
			return get();
		}

		public override double doubleValue()
		{
			return get();
		}

		public override string toString()
		{
			return java.lang.Long.toString(get());
		}
	}
}
