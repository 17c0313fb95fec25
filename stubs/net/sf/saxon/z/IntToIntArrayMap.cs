// Stand-in for the base engine's IntToIntArrayMap: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntToIntArrayMap : net.sf.saxon.z.IntToIntMap
	{
		public IntToIntArrayMap()
		{
		}

		public IntToIntArrayMap(int arg0)
		{
		}
	}
}
