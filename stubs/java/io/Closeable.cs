// Stand-in for the Java class library's java.io.Closeable.
namespace java.io
{
	public interface Closeable : java.lang.AutoCloseable
	{
	}
}
