// Stand-in for the Java class library's java.lang.NoSuchFieldError.
namespace java.lang
{
	[global::System.Serializable]
	public class NoSuchFieldError : IncompatibleClassChangeError
	{
		public NoSuchFieldError()
		{
		}

		public NoSuchFieldError(string message) : base(message)
		{
		}

		public NoSuchFieldError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NoSuchFieldError(global::System.Exception cause) : base(cause)
		{
		}

		protected NoSuchFieldError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
