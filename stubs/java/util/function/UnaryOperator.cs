// Stand-in for the Java class library's java.util.function.UnaryOperator.
namespace java.util.function
{
	public interface UnaryOperator : Function
	{
	}
}
