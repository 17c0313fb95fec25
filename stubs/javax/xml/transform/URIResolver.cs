// Stand-in for the Java class library's javax.xml.transform.URIResolver.
namespace javax.xml.transform
{
	public interface URIResolver
	{
		Source resolve(string href, string @base);
	}
}
