// Stand-in for the Java class library's javax.xml.parsers.ParserConfigurationException.
namespace javax.xml.parsers
{
	[global::System.Serializable]
	public class ParserConfigurationException : java.lang.Exception
	{
		public ParserConfigurationException()
		{
		}

		public ParserConfigurationException(string message) : base(message)
		{
		}

		public ParserConfigurationException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ParserConfigurationException(global::System.Exception cause) : base(cause)
		{
		}

		protected ParserConfigurationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
