// Stand-in for the Java class library's java.util.MissingResourceException.
namespace java.util
{
	[global::System.Serializable]
	public class MissingResourceException : java.lang.RuntimeException
	{
		public MissingResourceException()
		{
		}

		public MissingResourceException(string message) : base(message)
		{
		}

		public MissingResourceException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public MissingResourceException(global::System.Exception cause) : base(cause)
		{
		}

		protected MissingResourceException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
