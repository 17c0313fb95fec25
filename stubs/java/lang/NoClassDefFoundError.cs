// Stand-in for the Java class library's java.lang.NoClassDefFoundError.
namespace java.lang
{
	[global::System.Serializable]
	public class NoClassDefFoundError : LinkageError
	{
		public NoClassDefFoundError()
		{
		}

		public NoClassDefFoundError(string message) : base(message)
		{
		}

		public NoClassDefFoundError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NoClassDefFoundError(global::System.Exception cause) : base(cause)
		{
		}

		protected NoClassDefFoundError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
