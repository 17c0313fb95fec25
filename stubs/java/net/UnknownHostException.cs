// Stand-in for the Java class library's java.net.UnknownHostException.
namespace java.net
{
	[global::System.Serializable]
	public class UnknownHostException : java.io.IOException
	{
		public UnknownHostException()
		{
		}

		public UnknownHostException(string message) : base(message)
		{
		}

		public UnknownHostException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public UnknownHostException(global::System.Exception cause) : base(cause)
		{
		}

		protected UnknownHostException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
