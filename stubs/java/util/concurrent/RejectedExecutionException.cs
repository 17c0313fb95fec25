// Stand-in for the Java class library's java.util.concurrent.RejectedExecutionException.
namespace java.util.concurrent
{
	[global::System.Serializable]
	public class RejectedExecutionException : java.lang.RuntimeException
	{
		public RejectedExecutionException()
		{
		}

		public RejectedExecutionException(string message) : base(message)
		{
		}

		public RejectedExecutionException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public RejectedExecutionException(global::System.Exception cause) : base(cause)
		{
		}

		protected RejectedExecutionException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
