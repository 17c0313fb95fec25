// Stand-in for the Java class library's java.util.Queue.
namespace java.util
{
	public interface Queue : Collection
	{
		bool offer(object obj);

		object poll();

		object peek();

		object element();

		object remove();
	}
}
