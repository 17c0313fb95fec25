// Stand-in for the Java class library's java.lang.ArrayIndexOutOfBoundsException.
namespace java.lang
{
	[global::System.Serializable]
	public class ArrayIndexOutOfBoundsException : IndexOutOfBoundsException
	{
		public ArrayIndexOutOfBoundsException()
		{
		}

		public ArrayIndexOutOfBoundsException(string message) : base(message)
		{
		}

		public ArrayIndexOutOfBoundsException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ArrayIndexOutOfBoundsException(global::System.Exception cause) : base(cause)
		{
		}

		protected ArrayIndexOutOfBoundsException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
