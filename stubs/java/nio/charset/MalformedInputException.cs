// Stand-in for the Java class library's java.nio.charset.MalformedInputException.
namespace java.nio.charset
{
	/// <summary>
	/// Java's constructor takes an input length.
	/// </summary>
	[global::System.Serializable]
	public class MalformedInputException : CharacterCodingException
	{
		public MalformedInputException()
		{
		}

		public MalformedInputException(string message) : base(message)
		{
		}

		public MalformedInputException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public MalformedInputException(global::System.Exception cause) : base(cause)
		{
		}

		protected MalformedInputException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
