// Stand-in for the Java class library's java.io.Flushable.
namespace java.io
{
	public interface Flushable
	{
		void flush();
	}
}
