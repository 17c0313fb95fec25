// Stand-in for the Java class library's javax.xml.transform.TransformerFactoryConfigurationError.
namespace javax.xml.transform
{
	[global::System.Serializable]
	public class TransformerFactoryConfigurationError : java.lang.Error
	{
		public TransformerFactoryConfigurationError()
		{
		}

		public TransformerFactoryConfigurationError(string message) : base(message)
		{
		}

		public TransformerFactoryConfigurationError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public TransformerFactoryConfigurationError(global::System.Exception cause, string message) : base(message, cause)
		{
		}

		public TransformerFactoryConfigurationError(global::System.Exception cause) : base(cause)
		{
		}

		protected TransformerFactoryConfigurationError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
