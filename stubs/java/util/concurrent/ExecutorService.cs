// Stand-in for the Java class library's java.util.concurrent.ExecutorService.
namespace java.util.concurrent
{
	public interface ExecutorService : Executor
	{
		void shutdown();

		java.util.List shutdownNow();

		bool isShutdown();

		bool isTerminated();

		bool awaitTermination(long timeout, TimeUnit unit);

		Future submit(Callable task);

		Future submit(java.lang.Runnable task);

		Future submit(java.lang.Runnable task, object result);
	}
}
