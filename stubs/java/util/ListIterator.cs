// Stand-in for the Java class library's java.util.ListIterator.
namespace java.util
{
	public interface ListIterator : Iterator
	{
		bool hasPrevious();

		object previous();

		int nextIndex();

		int previousIndex();

		void set(object obj);

		void add(object obj);
	}
}
