// Stand-in for the Java class library's org.xml.sax.ErrorHandler: told of parse errors.
namespace org.xml.sax
{
	public interface ErrorHandler
	{
		void warning(SAXParseException exception);

		void error(SAXParseException exception);

		void fatalError(SAXParseException exception);
	}
}
