// Stand-in for the Java class library's interface javax.xml.transform.SourceLocator.
namespace javax.xml.transform
{
    public interface SourceLocator
    {
        string getPublicId();
        string getSystemId();

        int getLineNumber();

        int getColumnNumber();
    }
}
