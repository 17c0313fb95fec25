// Stand-in for the Java class library's org.xml.sax.DTDHandler: told of notations and unparsed entities.
namespace org.xml.sax
{
	public interface DTDHandler
	{
		void notationDecl(string name, string publicId, string systemId);

		void unparsedEntityDecl(string name, string publicId, string systemId, string notationName);
	}
}
