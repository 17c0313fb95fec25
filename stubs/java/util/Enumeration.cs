// Stand-in for the Java class library's java.util.Enumeration.
namespace java.util
{
	public interface Enumeration
	{
		bool hasMoreElements();

		object nextElement();
	}
}
