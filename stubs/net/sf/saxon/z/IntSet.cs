// Stand-in for the base engine's IntSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntSet : java.lang.Object
	{
		protected internal readonly global::System.Collections.Generic.SortedSet<int> members = new global::System.Collections.Generic.SortedSet<int>();

		public virtual bool add(int arg0)
		{
			return members.Add(arg0);
		}

		public virtual bool contains(object arg0)
		{
			return members.Contains(global::System.Convert.ToInt32(arg0));
		}

		public virtual net.sf.saxon.z.IntSet copy()
		{
			return new net.sf.saxon.z.IntSet().union(this);
		}

		public virtual bool isEmpty()
		{
			return size() == 0;
		}

		public virtual net.sf.saxon.z.IntIterator iterator()
		{
			return new net.sf.saxon.z.IntIterator(members);
		}

		public virtual int size()
		{
			return members.Count;
		}

		public virtual net.sf.saxon.z.IntSet union(net.sf.saxon.z.IntSet intSet0)
		{
			net.sf.saxon.z.IntSet result = new net.sf.saxon.z.IntSet();
			foreach (net.sf.saxon.z.IntSet set in new[] { this, intSet0 })
			{
				for (net.sf.saxon.z.IntIterator it = set.iterator(); it.hasNext();)
				{
					result.add(it.next());
				}
			}
			return result;
		}

		// two sets are equal when they hold the same numbers, whatever their class
		public override bool equals(object obj)
		{
			net.sf.saxon.z.IntSet other = obj as net.sf.saxon.z.IntSet;
			if (other == null || other.size() != size())
			{
				return false;
			}
			for (net.sf.saxon.z.IntIterator it = iterator(); it.hasNext();)
			{
				if (!other.contains(it.next()))
				{
					return false;
				}
			}
			return true;
		}

		public override int hashCode()
		{
			int hash = 0;
			for (net.sf.saxon.z.IntIterator it = iterator(); it.hasNext();)
			{
				hash += it.next();
			}
			return hash;
		}
	}
}
