// Stand-in for the base engine's IntToIntHashMap: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntToIntHashMap : net.sf.saxon.z.IntToIntMap
	{
		public IntToIntHashMap()
		{
		}

		public IntToIntHashMap(int arg0)
		{
		}
	}
}
