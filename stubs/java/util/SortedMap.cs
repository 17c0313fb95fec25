// Stand-in for the Java class library's java.util.SortedMap.
namespace java.util
{
	public interface SortedMap : Map
	{
		object firstKey();

		object lastKey();

		Comparator comparator();

		SortedMap headMap(object toKey);

		SortedMap tailMap(object fromKey);
	}
}
