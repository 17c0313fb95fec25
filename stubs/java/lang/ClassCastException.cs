// Stand-in for the Java class library's java.lang.ClassCastException.
namespace java.lang
{
	[global::System.Serializable]
	public class ClassCastException : RuntimeException
	{
		public ClassCastException()
		{
		}

		public ClassCastException(string message) : base(message)
		{
		}

		public ClassCastException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ClassCastException(global::System.Exception cause) : base(cause)
		{
		}

		protected ClassCastException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
