// Stand-in for the base engine's TerminationException: raised when a stylesheet terminates itself.
namespace net.sf.saxon.expr.instruct
{
	public class TerminationException : net.sf.saxon.trans.XPathException
	{
		public TerminationException(string message) : base(message)
		{
		}
	}
}
