// Stand-in for the Java class library's java.util.NoSuchElementException.
namespace java.util
{
	[global::System.Serializable]
	public class NoSuchElementException : java.lang.RuntimeException
	{
		public NoSuchElementException()
		{
		}

		public NoSuchElementException(string message) : base(message)
		{
		}

		public NoSuchElementException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NoSuchElementException(global::System.Exception cause) : base(cause)
		{
		}

		protected NoSuchElementException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
