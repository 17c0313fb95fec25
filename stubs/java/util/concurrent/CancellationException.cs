// Stand-in for the Java class library's java.util.concurrent.CancellationException.
namespace java.util.concurrent
{
	[global::System.Serializable]
	public class CancellationException : java.lang.IllegalStateException
	{
		public CancellationException()
		{
		}

		public CancellationException(string message) : base(message)
		{
		}

		public CancellationException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public CancellationException(global::System.Exception cause) : base(cause)
		{
		}

		protected CancellationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
