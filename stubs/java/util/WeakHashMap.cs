// Stand-in for the Java class library's java.util.WeakHashMap; it holds its keys strongly here.
namespace java.util
{
	public class WeakHashMap : AbstractMap
	{
		public WeakHashMap()
		{
		}

		public WeakHashMap(int capacity)
		{
		}
	}
}
