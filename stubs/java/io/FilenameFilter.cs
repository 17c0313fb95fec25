// Stand-in for the Java class library's java.io.FilenameFilter.
namespace java.io
{
	public interface FilenameFilter
	{
		bool accept(File dir, string name);
	}
}
