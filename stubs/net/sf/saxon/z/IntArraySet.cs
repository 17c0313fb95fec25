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
			this.source = intHashSet0;
		}

		// the set this one was made from: the IntHashSet stand-in holds no members to copy
		private net.sf.saxon.z.IntHashSet source;

		private readonly System.Collections.Generic.SortedSet<int> members = new System.Collections.Generic.SortedSet<int>();

		public override bool add(int arg0)
		{
			return members.Add(arg0);
		}

		public override bool contains(object arg0)
		{
			return members.Contains(System.Convert.ToInt32(arg0));
		}

		public override bool isEmpty()
		{
			return members.Count == 0;
		}

		public override int size()
		{
			return members.Count;
		}
	}
}
