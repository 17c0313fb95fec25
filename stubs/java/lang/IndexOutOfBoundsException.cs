// Stand-in for the Java class library's java.lang.IndexOutOfBoundsException.
namespace java.lang
{
	[global::System.Serializable]
	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException()
		{
		}

		public IndexOutOfBoundsException(string message) : base(message)
		{
		}

		public IndexOutOfBoundsException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IndexOutOfBoundsException(global::System.Exception cause) : base(cause)
		{
		}

		protected IndexOutOfBoundsException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
