// Stand-in for the Java class library's java.util.SortedSet.
namespace java.util
{
	public interface SortedSet : Set
	{
		object first();

		object last();

		Comparator comparator();
	}
}
