// Stand-in for the Java class library's java.net.MalformedURLException.
namespace java.net
{
	[global::System.Serializable]
	public class MalformedURLException : java.io.IOException
	{
		public MalformedURLException()
		{
		}

		public MalformedURLException(string message) : base(message)
		{
		}

		public MalformedURLException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public MalformedURLException(global::System.Exception cause) : base(cause)
		{
		}

		protected MalformedURLException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
