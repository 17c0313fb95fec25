// Stand-in for the Java class library's interface org.xml.sax.Locator.
namespace org.xml.sax
{
    public interface Locator
    {
        string getPublicId();
        string getSystemId();
        int getLineNumber();
        int getColumnNumber();
    }
}
