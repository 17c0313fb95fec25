// Stand-in for the Java class library's java.util.function.BiConsumer.
namespace java.util.function
{
	public interface BiConsumer
	{
		void accept(object a, object b);
	}
}
