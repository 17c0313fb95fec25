// Stand-in for the base engine's IntHashSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntHashSet : net.sf.saxon.z.IntSet
	{
		public IntHashSet()
		{
		}

		public IntHashSet(int arg0)
		{
		}

		public virtual bool contains(int arg0)
		{
			return members.Contains(arg0);
		}
	}
}
