// Stand-in for the Java class library's java.io.IOException.
namespace java.io
{
	[global::System.Serializable]
	public class IOException : java.lang.Exception
	{
		public IOException()
		{
		}

		public IOException(string message) : base(message)
		{
		}

		public IOException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public IOException(global::System.Exception cause) : base(cause)
		{
		}

		protected IOException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
