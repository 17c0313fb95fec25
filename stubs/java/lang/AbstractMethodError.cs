// Stand-in for the Java class library's java.lang.AbstractMethodError.
namespace java.lang
{
	[global::System.Serializable]
	public class AbstractMethodError : IncompatibleClassChangeError
	{
		public AbstractMethodError()
		{
		}

		public AbstractMethodError(string message) : base(message)
		{
		}

		public AbstractMethodError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public AbstractMethodError(global::System.Exception cause) : base(cause)
		{
		}

		protected AbstractMethodError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
