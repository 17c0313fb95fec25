// Stand-in for the Java class library's java.io.FileFilter.
namespace java.io
{
	public interface FileFilter
	{
		bool accept(File file);
	}
}
