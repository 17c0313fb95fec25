// Stand-in for the Java class library's java.util.List.
namespace java.util
{
	public interface List : Collection
	{
		bool equals(object obj)
		{
			return Equals(obj);
		}

		object get(int index);

		object set(int index, object obj);

		void add(int index, object obj);

		object remove(int index);

		int indexOf(object obj);

		int lastIndexOf(object obj);

		bool addAll(int index, Collection c);

		ListIterator listIterator();

		ListIterator listIterator(int index);

		List subList(int from, int to);

		void sort(Comparator c)
		{
			object[] a = toArray();
			Arrays.sort(a, c);
			for (int i = 0; i < a.Length; i++)
			{
				set(i, a[i]);
			}
		}

		void replaceAll(java.util.function.UnaryOperator op)
		{
			for (int i = 0; i < size(); i++)
			{
				set(i, op.apply(get(i)));
			}
		}

		public static List of(params object[] items)
		{
			return Collections.unmodifiableList(Arrays.asList(items));
		}
	}
}
