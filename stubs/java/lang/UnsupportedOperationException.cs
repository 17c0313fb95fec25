// Stand-in for the Java class library's java.lang.UnsupportedOperationException.
namespace java.lang
{
	[global::System.Serializable]
	public class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException()
		{
		}

		public UnsupportedOperationException(string message) : base(message)
		{
		}

		public UnsupportedOperationException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public UnsupportedOperationException(global::System.Exception cause) : base(cause)
		{
		}

		protected UnsupportedOperationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
