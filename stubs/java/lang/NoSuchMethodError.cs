// Stand-in for the Java class library's java.lang.NoSuchMethodError.
namespace java.lang
{
	[global::System.Serializable]
	public class NoSuchMethodError : IncompatibleClassChangeError
	{
		public NoSuchMethodError()
		{
		}

		public NoSuchMethodError(string message) : base(message)
		{
		}

		public NoSuchMethodError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NoSuchMethodError(global::System.Exception cause) : base(cause)
		{
		}

		protected NoSuchMethodError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
