// Stand-in for the Java class library's java.lang.InstantiationException.
namespace java.lang
{
	[global::System.Serializable]
	public class InstantiationException : ReflectiveOperationException
	{
		public InstantiationException()
		{
		}

		public InstantiationException(string message) : base(message)
		{
		}

		public InstantiationException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public InstantiationException(global::System.Exception cause) : base(cause)
		{
		}

		protected InstantiationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
