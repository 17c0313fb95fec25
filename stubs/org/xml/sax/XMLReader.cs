// Stand-in for the Java class library's org.xml.sax.XMLReader: a parser that reports SAX events.
namespace org.xml.sax
{
	public interface XMLReader
	{
		bool getFeature(string name);

		void setFeature(string name, bool value);

		object getProperty(string name);

		void setProperty(string name, object value);

		void setEntityResolver(EntityResolver resolver);

		EntityResolver getEntityResolver();

		void setDTDHandler(DTDHandler handler);

		DTDHandler getDTDHandler();

		void setContentHandler(ContentHandler handler);

		ContentHandler getContentHandler();

		void setErrorHandler(ErrorHandler handler);

		ErrorHandler getErrorHandler();

		void parse(InputSource input);

		void parse(string systemId);
	}
}
