// Stand-in for the Java class library's java.util.function.ToIntFunction.
namespace java.util.function
{
	public interface ToIntFunction
	{
		int applyAsInt(object obj);
	}
}
