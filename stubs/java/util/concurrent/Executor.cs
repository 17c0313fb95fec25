// Stand-in for the Java class library's java.util.concurrent.Executor.
namespace java.util.concurrent
{
	public interface Executor
	{
		void execute(java.lang.Runnable command);
	}
}
