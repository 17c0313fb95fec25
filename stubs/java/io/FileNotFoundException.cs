// Stand-in for the Java class library's java.io.FileNotFoundException.
namespace java.io
{
	[global::System.Serializable]
	public class FileNotFoundException : IOException
	{
		public FileNotFoundException()
		{
		}

		public FileNotFoundException(string message) : base(message)
		{
		}

		public FileNotFoundException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public FileNotFoundException(global::System.Exception cause) : base(cause)
		{
		}

		protected FileNotFoundException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
