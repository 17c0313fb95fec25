// Stand-in for the Java class library's java.util.concurrent.TimeoutException.
namespace java.util.concurrent
{
	[global::System.Serializable]
	public class TimeoutException : java.lang.Exception
	{
		public TimeoutException()
		{
		}

		public TimeoutException(string message) : base(message)
		{
		}

		public TimeoutException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public TimeoutException(global::System.Exception cause) : base(cause)
		{
		}

		protected TimeoutException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
