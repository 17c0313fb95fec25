// Stand-in for the Java class library's javax.xml.stream.XMLStreamException.
namespace javax.xml.stream
{
	[global::System.Serializable]
	public class XMLStreamException : java.lang.Exception
	{
		public XMLStreamException()
		{
		}

		public XMLStreamException(string message) : base(message)
		{
		}

		public XMLStreamException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public XMLStreamException(global::System.Exception cause) : base(cause)
		{
		}

		protected XMLStreamException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
