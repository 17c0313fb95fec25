// Stand-in for the Java class library's java.lang.Boolean, a box over a .NET bool.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Boolean : Object, Comparable, java.io.Serializable.__Interface
	{
		public static readonly Class TYPE = Class.of(typeof(bool));
		public static readonly Boolean TRUE = new Boolean(true);
		public static readonly Boolean FALSE = new Boolean(false);

		private readonly bool value;

		public Boolean(bool value)
		{
			this.value = value;
		}

		public static Boolean valueOf(bool b)
		{
			return b ? TRUE : FALSE;
		}

		public static Boolean valueOf(string s)
		{
			return valueOf(parseBoolean(s));
		}

		public static bool parseBoolean(string s)
		{
			return s != null && s.Equals("true", global::System.StringComparison.OrdinalIgnoreCase);
		}

		public static string toString(bool b)
		{
			return b ? "true" : "false";
		}

		public static int compare(bool a, bool b)
		{
			return a == b ? 0 : (a ? 1 : -1);
		}

		public bool booleanValue()
		{
			return value;
		}

		public int compareTo(object other)
		{
			return compare(value, ((Boolean)other).value);
		}

		public override bool equals(object obj)
		{
			return obj is Boolean other && other.value == value;
		}

		public override int hashCode()
		{
			return value ? 1231 : 1237;
		}

		public override string toString()
		{
			return toString(value);
		}
	}
}
