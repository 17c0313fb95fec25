// Stand-in for the Java class library's java.lang.NegativeArraySizeException.
namespace java.lang
{
	[global::System.Serializable]
	public class NegativeArraySizeException : RuntimeException
	{
		public NegativeArraySizeException()
		{
		}

		public NegativeArraySizeException(string message) : base(message)
		{
		}

		public NegativeArraySizeException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public NegativeArraySizeException(global::System.Exception cause) : base(cause)
		{
		}

		protected NegativeArraySizeException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
