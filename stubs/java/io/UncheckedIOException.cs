// Stand-in for the Java class library's java.io.UncheckedIOException.
namespace java.io
{
	[global::System.Serializable]
	public class UncheckedIOException : java.lang.RuntimeException
	{
		public UncheckedIOException()
		{
		}

		public UncheckedIOException(string message) : base(message)
		{
		}

		public UncheckedIOException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		/// <summary>
		/// Accepts any cause, even null; Java requires a non-null IOException.
		/// </summary>
		public UncheckedIOException(global::System.Exception cause) : base(cause)
		{
		}

		protected UncheckedIOException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
