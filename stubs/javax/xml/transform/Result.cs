// Stand-in for the Java class library's interface javax.xml.transform.Result.
namespace javax.xml.transform
{
    public interface Result
    {
        void setSystemId(string systemId);
        string getSystemId();
    }
}
