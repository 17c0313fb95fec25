// Stand-in for the Java class library's java.io.Serializable, as the compiler of these files shapes it:
// a value holding any object, with __Interface for the classes that declare it.
namespace java.io
{
	public struct Serializable
	{
		public interface __Interface
		{
		}

		private object value;

		public static Serializable Cast(object obj)
		{
			Serializable s;
			s.value = obj;
			return s;
		}

		public static bool IsInstance(object obj)
		{
			return obj is __Interface || obj is string || obj is global::System.Array;
		}

		public object ToObject()
		{
			return value;
		}

		public override string ToString()
		{
			return value?.ToString();
		}
	}
}
