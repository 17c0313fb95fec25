// Stand-in for the Java class library's java.nio.charset.UnmappableCharacterException.
namespace java.nio.charset
{
	/// <summary>
	/// Java's constructor takes an input length.
	/// </summary>
	[global::System.Serializable]
	public class UnmappableCharacterException : CharacterCodingException
	{
		public UnmappableCharacterException()
		{
		}

		public UnmappableCharacterException(string message) : base(message)
		{
		}

		public UnmappableCharacterException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public UnmappableCharacterException(global::System.Exception cause) : base(cause)
		{
		}

		protected UnmappableCharacterException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
