// Stand-in for the Java class library's org.xml.sax.EntityResolver: supplies external entities.
namespace org.xml.sax
{
	public interface EntityResolver
	{
		InputSource resolveEntity(string publicId, string systemId);
	}
}
