// Stand-in for the Java class library's java.util.function.ToDoubleFunction.
namespace java.util.function
{
	public interface ToDoubleFunction
	{
		double applyAsDouble(object obj);
	}
}
