// Stand-in for the Java class library's java.lang.Cloneable.
namespace java.lang
{
	public interface Cloneable
	{
	}
}
