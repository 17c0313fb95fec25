// Stand-in for the Java class library's java.util.concurrent.Executors.
namespace java.util.concurrent
{
	public static class Executors
	{
		public static ExecutorService newFixedThreadPool(int threads)
		{
			return new ThreadPoolExecutor(threads, threads, 0L, TimeUnit.MILLISECONDS, new LinkedBlockingQueue());
		}

		public static ExecutorService newCachedThreadPool()
		{
			return new ThreadPoolExecutor(0, int.MaxValue, 60L, TimeUnit.SECONDS, new LinkedBlockingQueue());
		}

		public static ExecutorService newSingleThreadExecutor()
		{
			return newFixedThreadPool(1);
		}
	}
}
