// Stand-in for the Java class library's java.util.Objects.
namespace java.util
{
	public static class Objects
	{
		public static object requireNonNull(object obj)
		{
			if (obj == null)
			{
				throw new java.lang.NullPointerException();
			}
			return obj;
		}

		public static object requireNonNull(object obj, string message)
		{
			if (obj == null)
			{
				throw new java.lang.NullPointerException(message);
			}
			return obj;
		}

		public static bool equals(object a, object b)
		{
			return Equals(a, b);
		}

		public static int hashCode(object obj)
		{
			return obj == null ? 0 : obj.GetHashCode();
		}

		public static int hash(params object[] values)
		{
			return Arrays.hashCode(values);
		}

		public static string toString(object obj)
		{
			return obj == null ? "null" : obj.ToString();
		}

		public static bool isNull(object obj)
		{
			return obj == null;
		}

		public static bool nonNull(object obj)
		{
			return obj != null;
		}
	}
}
