// Stand-in for the Java class library's java.util.concurrent.Future.
namespace java.util.concurrent
{
	public interface Future
	{
		bool cancel(bool mayInterruptIfRunning);

		bool isCancelled();

		bool isDone();

		object get();

		object get(long timeout, TimeUnit unit);
	}
}
