// Stand-in for the base engine's SaxonApiException: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class SaxonApiException : java.lang.Exception
	{
		public SaxonApiException()
		{
		}

		public SaxonApiException(object arg0) : base(arg0 is global::System.Exception e ? e.Message : arg0?.ToString())
		{
		}
	}
}
