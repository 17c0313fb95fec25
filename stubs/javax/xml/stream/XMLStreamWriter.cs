// Stand-in for the Java class library's javax.xml.stream.XMLStreamWriter.
namespace javax.xml.stream
{
	/// <summary>
	/// Fewer members than Java's interface; writeCData, writeDTD and getPrefix, among others, are
	/// absent.
	/// </summary>
	public interface XMLStreamWriter
	{
		void writeStartDocument();

		void writeStartDocument(string version);

		void writeStartDocument(string encoding, string version);

		void writeEndDocument();

		void writeStartElement(string localName);

		void writeStartElement(string namespaceURI, string localName);

		void writeStartElement(string prefix, string localName, string namespaceURI);

		void writeEmptyElement(string localName);

		void writeEmptyElement(string namespaceURI, string localName);

		void writeEmptyElement(string prefix, string localName, string namespaceURI);

		void writeEndElement();

		void writeAttribute(string localName, string value);

		void writeAttribute(string namespaceURI, string localName, string value);

		void writeAttribute(string prefix, string namespaceURI, string localName, string value);

		void writeNamespace(string prefix, string namespaceURI);

		void writeDefaultNamespace(string namespaceURI);

		void writeCharacters(string text);

		void writeComment(string data);

		void writeProcessingInstruction(string target, string data);

		void setDefaultNamespace(string uri);

		void setPrefix(string prefix, string uri);

		void flush();

		void close();
	}
}
