// Stand-in for the Java class library's java.util.concurrent.BlockingQueue.
namespace java.util.concurrent
{
	public interface BlockingQueue : java.util.Queue
	{
		void put(object obj);

		object take();

		bool offer(object obj, long timeout, TimeUnit unit);

		object poll(long timeout, TimeUnit unit);

		int remainingCapacity();
	}
}
