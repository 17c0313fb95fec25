// Stand-in for the Java class library's java.util.Set.
namespace java.util
{
	public interface Set : Collection
	{
		public static Set of(params object[] items)
		{
			return Collections.unmodifiableSet(new HashSet(Arrays.asList(items)));
		}
	}
}
