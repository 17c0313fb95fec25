// Stand-in for the base engine's DocumentValidator: a filter that checks a document has one element
// child; here it passes events on.
namespace net.sf.saxon.@event
{
	public class DocumentValidator : ProxyReceiver
	{
		private readonly string errorCode;

		public DocumentValidator(Receiver next, string errorCode) : base(next)
		{
			this.errorCode = errorCode;
		}
	}
}
