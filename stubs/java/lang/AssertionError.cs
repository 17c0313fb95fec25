// Stand-in for the Java class library's java.lang.AssertionError.
namespace java.lang
{
	[global::System.Serializable]
	public class AssertionError : Error
	{
		public AssertionError()
		{
		}

		public AssertionError(string message) : base(message)
		{
		}

		public AssertionError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		/// <summary>
		/// A null detail gives a null message; Java's message is "null".
		/// </summary>
		public AssertionError(object detail) : base(detail?.ToString(), detail as global::System.Exception)
		{
		}

		protected AssertionError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
