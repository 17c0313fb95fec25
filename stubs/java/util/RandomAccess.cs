// Stand-in for the Java class library's java.util.RandomAccess.
namespace java.util
{
	public interface RandomAccess
	{
	}
}
