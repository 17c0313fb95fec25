// Stand-in for the Java class library's java.lang.IllegalAccessException.
namespace java.lang
{
	[global::System.Serializable]
	public class IllegalAccessException : ReflectiveOperationException
	{
		public IllegalAccessException()
		{
		}

		public IllegalAccessException(string message) : base(message)
		{
		}

		public IllegalAccessException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IllegalAccessException(global::System.Exception cause) : base(cause)
		{
		}

		protected IllegalAccessException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
