// Stand-in for the Java class library's java.lang.NoSuchMethodException.
namespace java.lang
{
	[global::System.Serializable]
	public class NoSuchMethodException : ReflectiveOperationException
	{
		public NoSuchMethodException()
		{
		}

		public NoSuchMethodException(string message) : base(message)
		{
		}

		public NoSuchMethodException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NoSuchMethodException(global::System.Exception cause) : base(cause)
		{
		}

		protected NoSuchMethodException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
