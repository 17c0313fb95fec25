// Stand-in for the Java class library's org.xml.sax.SAXNotSupportedException.
namespace org.xml.sax
{
	[global::System.Serializable]
	public class SAXNotSupportedException : SAXException
	{
		public SAXNotSupportedException()
		{
		}

		public SAXNotSupportedException(string message) : base(message)
		{
		}

		public SAXNotSupportedException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public SAXNotSupportedException(global::System.Exception cause) : base(cause)
		{
		}

		protected SAXNotSupportedException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
