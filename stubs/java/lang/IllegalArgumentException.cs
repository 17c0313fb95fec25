// Stand-in for the Java class library's java.lang.IllegalArgumentException.
namespace java.lang
{
	[global::System.Serializable]
	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException()
		{
		}

		public IllegalArgumentException(string message) : base(message)
		{
		}

		public IllegalArgumentException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IllegalArgumentException(global::System.Exception cause) : base(cause)
		{
		}

		protected IllegalArgumentException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
