// Stand-in for the Java class library's org.xml.sax.Attributes: the attributes of a start tag.
namespace org.xml.sax
{
	public interface Attributes
	{
		int getLength();

		string getURI(int index);

		string getLocalName(int index);

		string getQName(int index);

		string getType(int index);

		string getValue(int index);

		int getIndex(string uri, string localName);

		int getIndex(string qName);

		string getValue(string uri, string localName);

		string getValue(string qName);
	}
}
