// Stand-in for the Java class library's org.w3c.dom.ls.LSResourceResolver.
namespace org.w3c.dom.ls
{
	public interface LSResourceResolver
	{
		LSInput resolveResource(string type, string namespaceURI, string publicId, string systemId, string baseURI);
	}
}
