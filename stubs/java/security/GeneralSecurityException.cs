// Stand-in for the Java class library's java.security.GeneralSecurityException.
namespace java.security
{
	[global::System.Serializable]
	public class GeneralSecurityException : java.lang.Exception
	{
		public GeneralSecurityException()
		{
		}

		public GeneralSecurityException(string message) : base(message)
		{
		}

		public GeneralSecurityException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public GeneralSecurityException(global::System.Exception cause) : base(cause)
		{
		}

		protected GeneralSecurityException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
