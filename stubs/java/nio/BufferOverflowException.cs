// Stand-in for the Java class library's java.nio.BufferOverflowException.
namespace java.nio
{
	[global::System.Serializable]
	public class BufferOverflowException : java.lang.RuntimeException
	{
		public BufferOverflowException()
		{
		}

		protected BufferOverflowException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
