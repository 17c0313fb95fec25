// Stand-in for the Java class library's java.util.TreeSet, over a .NET SortedSet.
namespace java.util
{
	[global::System.Serializable]
	public class TreeSet : HashSet, SortedSet
	{
		private readonly Comparator cmp;

		public TreeSet() : this((Comparator)null)
		{
		}

		public TreeSet(Comparator comparator)
		{
			cmp = comparator;
			set = newSet();
		}

		public TreeSet(Collection c) : this((Comparator)null)
		{
			addAll(c);
		}

		internal override global::System.Collections.Generic.ISet<object> newSet()
		{
			return new global::System.Collections.Generic.SortedSet<object>(new Comparator.__Comparer(cmp));
		}

		public virtual Comparator comparator()
		{
			return cmp;
		}

		public virtual object first()
		{
			if (set.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return ((global::System.Collections.Generic.SortedSet<object>)set).Min;
		}

		public virtual object last()
		{
			if (set.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return ((global::System.Collections.Generic.SortedSet<object>)set).Max;
		}
	}
}
