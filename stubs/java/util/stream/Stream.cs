// Stand-in for the Java class library's java.util.stream.Stream, which a file imports without naming.
namespace java.util.stream
{
	public interface Stream
	{
		java.util.Iterator iterator();
	}
}
