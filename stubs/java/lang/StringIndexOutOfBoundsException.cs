// Stand-in for the Java class library's java.lang.StringIndexOutOfBoundsException.
namespace java.lang
{
	[global::System.Serializable]
	public class StringIndexOutOfBoundsException : IndexOutOfBoundsException
	{
		public StringIndexOutOfBoundsException()
		{
		}

		public StringIndexOutOfBoundsException(string message) : base(message)
		{
		}

		public StringIndexOutOfBoundsException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public StringIndexOutOfBoundsException(global::System.Exception cause) : base(cause)
		{
		}

		protected StringIndexOutOfBoundsException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
