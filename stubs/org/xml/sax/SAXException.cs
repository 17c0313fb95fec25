// Stand-in for the Java class library's org.xml.sax.SAXException.
namespace org.xml.sax
{
	[global::System.Serializable]
	public class SAXException : java.lang.Exception
	{
		public SAXException()
		{
		}

		public SAXException(string message) : base(message)
		{
		}

		public SAXException(global::System.Exception cause) : base(cause)
		{
		}

		public SAXException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		protected SAXException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual java.lang.Exception getException()
		{
			return getCause() as java.lang.Exception;
		}
	}
}
