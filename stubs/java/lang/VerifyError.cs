// Stand-in for the Java class library's java.lang.VerifyError.
namespace java.lang
{
	[global::System.Serializable]
	public class VerifyError : LinkageError
	{
		public VerifyError()
		{
		}

		public VerifyError(string message) : base(message)
		{
		}

		public VerifyError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public VerifyError(global::System.Exception cause) : base(cause)
		{
		}

		protected VerifyError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
