// Stand-in for the Java class library's java.util.zip.DataFormatException.
namespace java.util.zip
{
	[global::System.Serializable]
	public class DataFormatException : java.lang.Exception
	{
		public DataFormatException()
		{
		}

		public DataFormatException(string message) : base(message)
		{
		}

		public DataFormatException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public DataFormatException(global::System.Exception cause) : base(cause)
		{
		}

		protected DataFormatException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
