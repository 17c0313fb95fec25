// Stand-in for the Java class library's java.lang.CloneNotSupportedException.
namespace java.lang
{
	[global::System.Serializable]
	public class CloneNotSupportedException : Exception
	{
		public CloneNotSupportedException()
		{
		}

		public CloneNotSupportedException(string message) : base(message)
		{
		}

		public CloneNotSupportedException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public CloneNotSupportedException(global::System.Exception cause) : base(cause)
		{
		}

		protected CloneNotSupportedException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
