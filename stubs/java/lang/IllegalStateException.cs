// Stand-in for the Java class library's java.lang.IllegalStateException.
namespace java.lang
{
	[global::System.Serializable]
	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException()
		{
		}

		public IllegalStateException(string message) : base(message)
		{
		}

		public IllegalStateException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IllegalStateException(global::System.Exception cause) : base(cause)
		{
		}

		protected IllegalStateException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
