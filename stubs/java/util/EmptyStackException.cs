// Stand-in for the Java class library's java.util.EmptyStackException.
namespace java.util
{
	[global::System.Serializable]
	public class EmptyStackException : java.lang.RuntimeException
	{
		public EmptyStackException()
		{
		}

		public EmptyStackException(string message) : base(message)
		{
		}

		public EmptyStackException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public EmptyStackException(global::System.Exception cause) : base(cause)
		{
		}

		protected EmptyStackException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
