// Stand-in for the Java class library's java.lang.Comparable; __Helper compares the .NET types that
// stand for Java's comparable classes (strings and primitives).
namespace java.lang
{
	public interface Comparable : global::System.IComparable
	{
		int compareTo(object obj);

		bool equals(object obj)
		{
			return Equals(obj);
		}

		// The runtime maps Comparable to IComparable, so some files implement CompareTo explicitly.
		int global::System.IComparable.CompareTo(object obj)
		{
			return compareTo(obj);
		}

		public static class __Helper
		{
			public static int compareTo(object a, object b)
			{
				if (a is Comparable c)
				{
					return c.compareTo(b);
				}
				if (a is string s)
				{
					return global::System.String.CompareOrdinal(s, (string)b);
				}
				return ((global::System.IComparable)a).CompareTo(b);
			}
		}
	}
}
