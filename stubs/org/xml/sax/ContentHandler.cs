// Stand-in for the Java class library's org.xml.sax.ContentHandler: receives the events of a parse.
namespace org.xml.sax
{
	public interface ContentHandler
	{
		void setDocumentLocator(Locator locator);

		void startDocument();

		void endDocument();

		void startPrefixMapping(string prefix, string uri);

		void endPrefixMapping(string prefix);

		void startElement(string uri, string localName, string qName, Attributes atts);

		void endElement(string uri, string localName, string qName);

		void characters(char[] ch, int start, int length);

		void ignorableWhitespace(char[] ch, int start, int length);

		void processingInstruction(string target, string data);

		void skippedEntity(string name);
	}
}
