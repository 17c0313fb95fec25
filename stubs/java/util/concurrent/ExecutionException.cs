// Stand-in for the Java class library's java.util.concurrent.ExecutionException.
namespace java.util.concurrent
{
	[global::System.Serializable]
	public class ExecutionException : java.lang.Exception
	{
		public ExecutionException()
		{
		}

		public ExecutionException(string message) : base(message)
		{
		}

		public ExecutionException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ExecutionException(global::System.Exception cause) : base(cause)
		{
		}

		protected ExecutionException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
