// Stand-in for the Java class library's java.lang.NoSuchFieldException.
namespace java.lang
{
	[global::System.Serializable]
	public class NoSuchFieldException : ReflectiveOperationException
	{
		public NoSuchFieldException()
		{
		}

		public NoSuchFieldException(string message) : base(message)
		{
		}

		public NoSuchFieldException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NoSuchFieldException(global::System.Exception cause) : base(cause)
		{
		}

		protected NoSuchFieldException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
