// Stand-in for the Java class library's java.io.UnsupportedEncodingException.
namespace java.io
{
	[global::System.Serializable]
	public class UnsupportedEncodingException : IOException
	{
		public UnsupportedEncodingException()
		{
		}

		public UnsupportedEncodingException(string message) : base(message)
		{
		}

		public UnsupportedEncodingException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public UnsupportedEncodingException(global::System.Exception cause) : base(cause)
		{
		}

		protected UnsupportedEncodingException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
