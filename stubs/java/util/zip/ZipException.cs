// Stand-in for the Java class library's java.util.zip.ZipException.
namespace java.util.zip
{
	[global::System.Serializable]
	public class ZipException : java.io.IOException
	{
		public ZipException()
		{
		}

		public ZipException(string message) : base(message)
		{
		}

		public ZipException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ZipException(global::System.Exception cause) : base(cause)
		{
		}

		protected ZipException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
