// Stand-in for the Java class library's java.lang.AutoCloseable.
namespace java.lang
{
	public interface AutoCloseable : global::System.IDisposable
	{
		void close();

		// The runtime maps AutoCloseable to IDisposable, so some files implement Dispose explicitly.
		void global::System.IDisposable.Dispose()
		{
			close();
		}
	}
}
