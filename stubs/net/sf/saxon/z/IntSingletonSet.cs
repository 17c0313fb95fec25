// Stand-in for the base engine's IntSingletonSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntSingletonSet : net.sf.saxon.z.IntSet
	{
		public IntSingletonSet()
		{
		}

		public IntSingletonSet(int arg0)
		{
		}
	}
}
