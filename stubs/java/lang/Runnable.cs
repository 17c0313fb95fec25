// Stand-in for the Java class library's java.lang.Runnable.
namespace java.lang
{
	public interface Runnable
	{
		void run();
	}
}
