// Stand-in for the Java class library's javax.xml.transform.TransformerConfigurationException.
namespace javax.xml.transform
{
	[global::System.Serializable]
	public class TransformerConfigurationException : TransformerException
	{
		public TransformerConfigurationException() : base((string)null)
		{
		}

		public TransformerConfigurationException(string message) : base(message)
		{
		}

		public TransformerConfigurationException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public TransformerConfigurationException(global::System.Exception cause) : base(cause)
		{
		}

		protected TransformerConfigurationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
