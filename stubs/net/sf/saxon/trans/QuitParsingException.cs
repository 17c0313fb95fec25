// Stand-in for the base engine's QuitParsingException: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class QuitParsingException : net.sf.saxon.trans.XPathException
	{
		private readonly bool notifiedByConsumer;

		public QuitParsingException()
		{
		}

		public QuitParsingException(bool notifiedByConsumer)
		{
			this.notifiedByConsumer = notifiedByConsumer;
		}

		public QuitParsingException(string message, string errorCode) : base(message, errorCode)
		{
		}

		protected QuitParsingException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual bool isNotifiedByConsumer()
		{
			return notifiedByConsumer;
		}
	}
}
