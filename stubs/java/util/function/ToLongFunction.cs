// Stand-in for the Java class library's java.util.function.ToLongFunction.
namespace java.util.function
{
	public interface ToLongFunction
	{
		long applyAsLong(object obj);
	}
}
