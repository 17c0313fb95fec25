// Stand-in for the Java class library's java.lang.ExceptionInInitializerError.
namespace java.lang
{
	[global::System.Serializable]
	public class ExceptionInInitializerError : LinkageError
	{
		public ExceptionInInitializerError()
		{
		}

		public ExceptionInInitializerError(string message) : base(message)
		{
		}

		public ExceptionInInitializerError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ExceptionInInitializerError(global::System.Exception cause) : base(cause)
		{
		}

		protected ExceptionInInitializerError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
