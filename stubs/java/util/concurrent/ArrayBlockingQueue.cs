// Stand-in for the Java class library's java.util.concurrent.ArrayBlockingQueue: a bounded blocking queue.
namespace java.util.concurrent
{
	public class ArrayBlockingQueue : LinkedBlockingQueue
	{
		public ArrayBlockingQueue(int capacity) : base(capacity)
		{
		}

		public ArrayBlockingQueue(int capacity, bool fair) : base(capacity)
		{
		}
	}
}
