// Stand-in for the Java class library's interface java.util.concurrent.Callable.
namespace java.util.concurrent
{
	public interface Callable
	{
		object call();
	}
}
