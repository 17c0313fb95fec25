// Stand-in for the Java class library's java.util.HashSet, over a .NET set.
namespace java.util
{
	[global::System.Serializable]
	public class HashSet : AbstractSet, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		internal global::System.Collections.Generic.ISet<object> set;

		public HashSet()
		{
			set = newSet();
		}

		/// <summary>
		/// A negative capacity is ignored in this stub; Java throws IllegalArgumentException.
		/// </summary>
		public HashSet(int capacity) : this()
		{
		}

		public HashSet(int capacity, float loadFactor) : this()
		{
		}

		public HashSet(Collection c) : this()
		{
			addAll(c);
		}

		internal virtual global::System.Collections.Generic.ISet<object> newSet()
		{
			return new global::System.Collections.Generic.HashSet<object>();
		}

		public override int size()
		{
			return set.Count;
		}

		public override bool contains(object obj)
		{
			return set.Contains(obj);
		}

		public override bool add(object obj)
		{
			return set.Add(obj);
		}

		public override bool remove(object obj)
		{
			return set.Remove(obj);
		}

		public override void clear()
		{
			set.Clear();
		}

		public override object[] toArray()
		{
			object[] a = new object[set.Count];
			set.CopyTo(a, 0);
			return a;
		}

		public override Iterator iterator()
		{
			return new SnapshotIterator(toArray(), obj => set.Remove(obj));
		}

		protected internal override object clone()
		{
			HashSet copy = (HashSet)base.clone();
			copy.set = copy.newSet();
			foreach (object obj in toArray())
			{
				copy.set.Add(obj);
			}
			return copy;
		}
	}
}
