// Stand-in for the Java class library's java.lang.ClassFormatError.
namespace java.lang
{
	[global::System.Serializable]
	public class ClassFormatError : LinkageError
	{
		public ClassFormatError()
		{
		}

		public ClassFormatError(string message) : base(message)
		{
		}

		public ClassFormatError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ClassFormatError(global::System.Exception cause) : base(cause)
		{
		}

		protected ClassFormatError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
