// Stand-in for the Java class library's java.io.UTFDataFormatException.
namespace java.io
{
	[global::System.Serializable]
	public class UTFDataFormatException : IOException
	{
		public UTFDataFormatException()
		{
		}

		public UTFDataFormatException(string message) : base(message)
		{
		}

		public UTFDataFormatException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public UTFDataFormatException(global::System.Exception cause) : base(cause)
		{
		}

		protected UTFDataFormatException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
