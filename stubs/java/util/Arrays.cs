// Stand-in for the Java class library's java.util.Arrays (the members these files call), over .NET's Array.
namespace java.util
{
	// Not a static class, so that it can be named as a class literal (Arrays.class).
	public sealed class Arrays
	{
		private Arrays()
		{
		}

		public static List asList(params object[] items)
		{
			// Java's list is fixed-size and writes through to the array, but this one is a
			// separate copy that can grow.
			ArrayList list = new ArrayList(items.Length);
			list.items.AddRange(items);
			return list;
		}

		public static T[] copyOf<T>(T[] a, int length)
		{
			T[] copy = new T[length];
			global::System.Array.Copy(a, copy, global::System.Math.Min(length, a.Length));
			return copy;
		}

		public static T[] copyOfRange<T>(T[] a, int from, int to)
		{
			T[] copy = new T[to - from];
			global::System.Array.Copy(a, from, copy, 0, global::System.Math.Min(to, a.Length) - from);
			return copy;
		}

		public static void fill<T>(T[] a, T value)
		{
			global::System.Array.Fill(a, value);
		}

		public static void fill<T>(T[] a, int from, int to, T value)
		{
			global::System.Array.Fill(a, value, from, to - from);
		}

		public static void sort<T>(T[] a)
		{
			sort(a, 0, a.Length);
		}

		public static void sort<T>(T[] a, int from, int to)
		{
			if (typeof(T).IsPrimitive)
			{
				global::System.Array.Sort(a, from, to - from);
			}
			else
			{
				sort(a, from, to, null);
			}
		}

		public static void sort<T>(T[] a, Comparator c)
		{
			sort(a, 0, a.Length, c);
		}

		// A stable merge sort, as Java's object sort is stable and .NET's Array.Sort is not.
		public static void sort<T>(T[] a, int from, int to, Comparator c)
		{
			Comparator.__Comparer order = new Comparator.__Comparer(c);
			T[] part = new T[to - from];
			global::System.Array.Copy(a, from, part, 0, part.Length);
			T[] sorted = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.OrderBy(part, x => (object)x, order));
			global::System.Array.Copy(sorted, 0, a, from, sorted.Length);
		}

		public static int binarySearch<T>(T[] a, T key)
		{
			int i = typeof(T).IsPrimitive ? global::System.Array.BinarySearch(a, key) : global::System.Array.BinarySearch(a, key, (global::System.Collections.IComparer)new Comparer(null));
			return i >= 0 ? i : -(~i) - 1;
		}

		public static int binarySearch<T>(T[] a, int from, int to, T key)
		{
			int i = global::System.Array.BinarySearch(a, from, to - from, key);
			return i >= 0 ? i : -(~i) - 1;
		}

		public static int binarySearch<T>(T[] a, T key, Comparator c)
		{
			int i = global::System.Array.BinarySearch(a, key, (global::System.Collections.IComparer)new Comparer(c));
			return i >= 0 ? i : -(~i) - 1;
		}

		private sealed class Comparer : global::System.Collections.IComparer
		{
			private readonly Comparator.__Comparer c;

			internal Comparer(Comparator c)
			{
				this.c = new Comparator.__Comparer(c);
			}

			public int Compare(object a, object b)
			{
				return c.Compare(a, b);
			}
		}

		public static bool equals<T>(T[] a, T[] b)
		{
			if (a == null || b == null)
			{
				return a == null && b == null;
			}
			return global::System.Linq.Enumerable.SequenceEqual(a, b);
		}

		public static int hashCode<T>(T[] a)
		{
			if (a == null)
			{
				return 0;
			}
			int h = 1;
			foreach (T x in a)
			{
				h = 31 * h + (x == null ? 0 : x.GetHashCode());
			}
			return h;
		}

		public static string toString<T>(T[] a)
		{
			if (a == null)
			{
				return "null";
			}
			// Floating values print in .NET form, so 1.0 shows as "1" rather than Java's "1.0".
			return "[" + global::System.String.Join(", ", global::System.Linq.Enumerable.Select(a, x => x == null ? "null" : x is bool b ? (b ? "true" : "false") : x.ToString())) + "]";
		}
	}
}
