// Stand-in for the Java class library's interface javax.xml.transform.ErrorListener.
namespace javax.xml.transform
{
    public interface ErrorListener
    {
        void warning(TransformerException exception);
        void error(TransformerException exception);
        void fatalError(TransformerException exception);
    }
}
