// Stand-in for the Java class library's org.w3c.dom.ls.LSInput.
namespace org.w3c.dom.ls
{
	public interface LSInput
	{
		java.io.Reader getCharacterStream();

		java.io.InputStream getByteStream();

		string getStringData();

		string getSystemId();

		string getPublicId();

		string getBaseURI();

		string getEncoding();
	}
}
