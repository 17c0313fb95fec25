// Stand-in for the Java class library's interface javax.xml.transform.Source.
namespace javax.xml.transform
{
    public interface Source
    {
        void setSystemId(string systemId);
        string getSystemId();
    }
}
