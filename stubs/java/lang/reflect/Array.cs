// Stand-in for the Java class library's java.lang.reflect.Array, over .NET's Array.
namespace java.lang.reflect
{
	public sealed class Array : Object
	{
		private Array()
		{
		}

		public static object newInstance(Class componentType, int length)
		{
			return global::System.Array.CreateInstance(componentType, length);
		}

		public static object newInstance(global::System.Type componentType, int length)
		{
			return global::System.Array.CreateInstance(componentType, length);
		}

		/// <summary>
		/// Non-arrays throw InvalidCastException, not Java's IllegalArgumentException.
		/// </summary>
		public static int getLength(object array)
		{
			return ((global::System.Array)array).Length;
		}

		public static object get(object array, int index)
		{
			return ((global::System.Array)array).GetValue(index);
		}

		public static void set(object array, int index, object value)
		{
			((global::System.Array)array).SetValue(value, index);
		}
	}
}
