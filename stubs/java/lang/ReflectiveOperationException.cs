// Stand-in for the Java class library's java.lang.ReflectiveOperationException.
namespace java.lang
{
	[global::System.Serializable]
	public class ReflectiveOperationException : Exception
	{
		public ReflectiveOperationException()
		{
		}

		public ReflectiveOperationException(string message) : base(message)
		{
		}

		public ReflectiveOperationException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ReflectiveOperationException(global::System.Exception cause) : base(cause)
		{
		}

		protected ReflectiveOperationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
