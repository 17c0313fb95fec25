// Stand-in for the Java class library's org.xml.sax.SAXNotRecognizedException.
namespace org.xml.sax
{
	[global::System.Serializable]
	public class SAXNotRecognizedException : SAXException
	{
		public SAXNotRecognizedException()
		{
		}

		public SAXNotRecognizedException(string message) : base(message)
		{
		}

		public SAXNotRecognizedException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public SAXNotRecognizedException(global::System.Exception cause) : base(cause)
		{
		}

		protected SAXNotRecognizedException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
