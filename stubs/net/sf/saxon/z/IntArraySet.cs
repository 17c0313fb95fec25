// Stand-in for the base engine's IntArraySet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntArraySet : net.sf.saxon.z.IntSet
	{
		public IntArraySet()
		{
		}

		public IntArraySet(net.sf.saxon.z.IntHashSet intHashSet0)
		{
			members.UnionWith(intHashSet0.members);
		}
	}
}
