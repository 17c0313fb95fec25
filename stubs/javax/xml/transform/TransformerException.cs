// Stand-in for the Java class library's javax.xml.transform.TransformerException.
namespace javax.xml.transform
{
	public class TransformerException : java.lang.Exception
	{
		public TransformerException(string message) : base(message)
		{
		}

		public TransformerException(string message, System.Exception cause) : base(message, cause)
		{
		}

		public TransformerException(System.Exception cause) : base(cause)
		{
		}
	}
}
