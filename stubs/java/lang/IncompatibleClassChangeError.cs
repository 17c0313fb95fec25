// Stand-in for the Java class library's java.lang.IncompatibleClassChangeError.
namespace java.lang
{
	[global::System.Serializable]
	public class IncompatibleClassChangeError : LinkageError
	{
		public IncompatibleClassChangeError()
		{
		}

		public IncompatibleClassChangeError(string message) : base(message)
		{
		}

		public IncompatibleClassChangeError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IncompatibleClassChangeError(global::System.Exception cause) : base(cause)
		{
		}

		protected IncompatibleClassChangeError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
