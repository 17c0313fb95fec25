// Stand-in for the Java class library's java.lang.reflect.Type.
namespace java.lang.reflect
{
	public interface Type
	{
	}
}
