// Stand-in for the Java class library's java.lang.StackOverflowError.
namespace java.lang
{
	[global::System.Serializable]
	public class StackOverflowError : VirtualMachineError
	{
		public StackOverflowError()
		{
		}

		public StackOverflowError(string message) : base(message)
		{
		}

		public StackOverflowError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public StackOverflowError(global::System.Exception cause) : base(cause)
		{
		}

		protected StackOverflowError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
