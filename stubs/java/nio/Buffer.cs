// Stand-in for the Java class library's java.nio.Buffer: position, limit and capacity over an array.
namespace java.nio
{
	public abstract class Buffer : java.lang.Object
	{
		private int pos;
		private int lim;
		private readonly int cap;

		protected Buffer(int position, int limit, int capacity)
		{
			pos = position;
			lim = limit;
			cap = capacity;
		}

		public int position()
		{
			return pos;
		}

		public Buffer position(int newPosition)
		{
			// Unchecked; Java throws outside zero to limit.
			pos = newPosition;
			return this;
		}

		public int limit()
		{
			return lim;
		}

		public int capacity()
		{
			return cap;
		}

		public int remaining()
		{
			return lim - pos;
		}

		public bool hasRemaining()
		{
			return pos < lim;
		}

		public Buffer flip()
		{
			lim = pos;
			pos = 0;
			return this;
		}

		public Buffer clear()
		{
			pos = 0;
			lim = cap;
			return this;
		}
	}
}
