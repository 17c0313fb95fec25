// Stand-in for the base engine's SaxonApiUncheckedException: an unchecked wrapper of a checked failure.
namespace net.sf.saxon.s9api
{
	public class SaxonApiUncheckedException : java.lang.RuntimeException
	{
		public SaxonApiUncheckedException(global::System.Exception cause) : base(cause)
		{
		}
	}
}
