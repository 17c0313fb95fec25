// Stand-in for the Java class library's java.nio.charset.CharacterCodingException.
namespace java.nio.charset
{
	[global::System.Serializable]
	public class CharacterCodingException : java.io.IOException
	{
		public CharacterCodingException()
		{
		}

		public CharacterCodingException(string message) : base(message)
		{
		}

		public CharacterCodingException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public CharacterCodingException(global::System.Exception cause) : base(cause)
		{
		}

		protected CharacterCodingException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
