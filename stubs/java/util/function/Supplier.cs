// Stand-in for the Java class library's java.util.function.Supplier.
namespace java.util.function
{
	public interface Supplier
	{
		object get();
	}
}
