// Stand-in for the Java class library's java.lang.InterruptedException.
namespace java.lang
{
	[global::System.Serializable]
	public class InterruptedException : Exception
	{
		public InterruptedException()
		{
		}

		public InterruptedException(string message) : base(message)
		{
		}

		public InterruptedException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public InterruptedException(global::System.Exception cause) : base(cause)
		{
		}

		protected InterruptedException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
