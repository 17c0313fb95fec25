// Stand-in for the Java class library's java.util.concurrent.RejectedExecutionHandler.
namespace java.util.concurrent
{
	public interface RejectedExecutionHandler
	{
		void rejectedExecution(java.lang.Runnable r, ThreadPoolExecutor executor);
	}
}
