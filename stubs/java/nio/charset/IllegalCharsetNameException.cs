// Stand-in for the Java class library's java.nio.charset.IllegalCharsetNameException.
namespace java.nio.charset
{
	[global::System.Serializable]
	public class IllegalCharsetNameException : java.lang.IllegalArgumentException
	{
		public IllegalCharsetNameException()
		{
		}

		public IllegalCharsetNameException(string message) : base(message)
		{
		}

		public IllegalCharsetNameException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IllegalCharsetNameException(global::System.Exception cause) : base(cause)
		{
		}

		protected IllegalCharsetNameException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
