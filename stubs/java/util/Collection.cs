// Stand-in for the Java class library's java.util.Collection.
namespace java.util
{
	public interface Collection : java.lang.Iterable
	{
		int size();

		bool isEmpty();

		bool contains(object obj);

		object[] toArray();

		object[] toArray(object[] a);

		bool add(object obj);

		bool remove(object obj);

		bool containsAll(Collection c);

		bool addAll(Collection c);

		bool removeAll(Collection c);

		bool retainAll(Collection c);

		void clear();

		bool removeIf(java.util.function.Predicate filter)
		{
			return __DefaultMethods.removeIf(this, filter);
		}

		public static class __DefaultMethods
		{
			public static bool removeIf(Collection self, java.util.function.Predicate filter)
			{
				// A null filter passes here when there are no elements; Java throws.
				bool removed = false;
				Iterator it = self.iterator();
				while (it.hasNext())
				{
					if (filter.test(it.next()))
					{
						it.remove();
						removed = true;
					}
				}
				return removed;
			}
		}
	}
}
